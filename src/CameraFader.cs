/*
 * Fades a full-screen UI Image's alpha to reveal or hide the view. Start checks that fadeImage is
 * assigned and runs FadeFromBlack; FadeToBlack is public for callers to run as a coroutine. Both
 * set the starting alpha, step it linearly with frame time over fadeDuration, then set the exact
 * end value.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CameraFader : MonoBehaviour
{
    public Image fadeImage;
    public float fadeDuration = 1f;

    public void Start()
    {
        if (fadeImage == null)
        {
            Debug.LogError("Fade Image не назначен в инспекторе!");
            return;
        }

        StartCoroutine(FadeFromBlack());
    }

    public IEnumerator FadeToBlack()
    {
        float elapsedTime = 0f;
        Color color = fadeImage.color;
        color.a = 0f;
        fadeImage.color = color;

        while (elapsedTime < fadeDuration)
        {
            elapsedTime += Time.deltaTime;
            // Linear ramp: with fadeDuration 1, alpha is 0.25 after 0.25 s here, and 0.75 at that
            // point in FadeFromBlack.
            float alpha = Mathf.Clamp01(elapsedTime / fadeDuration);
            color.a = alpha;
            fadeImage.color = color;
            yield return null;
        }

        // Sets the exact end value, since the loop stops on the frame that reaches or passes
        // fadeDuration.
        color.a = 1f;
        fadeImage.color = color;
    }

    public IEnumerator FadeFromBlack()
    {
        float elapsedTime = 0f;
        Color color = fadeImage.color;
        color.a = 1f;
        fadeImage.color = color;

        while (elapsedTime < fadeDuration)
        {
            elapsedTime += Time.deltaTime;
            float alpha = 1f - Mathf.Clamp01(elapsedTime / fadeDuration);
            color.a = alpha;
            fadeImage.color = color;
            yield return null;
        }

        // Leaves the image fully transparent at the end of the fade.
        color.a = 0f;
        fadeImage.color = color;
    }
}
