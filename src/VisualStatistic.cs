/*
 * Draws a stacked horizontal bar of population shares. It reads five counts from GameManager each
 * frame and lays five images inside the main image, from left to right, each image's anchors
 * spanning its fraction of the total. Start caches the main image size and reparents each child
 * image into the main image, reset as a zero-width left strip until the first layout. A zero share
 * hides its image. RefreshStatistics and the context-menu reset redo that setup on demand.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisualStatistic : MonoBehaviour
{
    public GameManager gameManager;
    
    public Image mainImage;
    
    public Image playerImage;
    
    public Image netralImage;
    
    public Image botsOneImage;
    public Image botsTwoImage;
    public Image botsTreeImage;

    private RectTransform mainRectTransform;
    private float mainWidth;
    private float mainHeight;

    void Start()
    {
        if(gameManager == null)
        {
            gameManager = FindFirstObjectByType<GameManager>();
        }

        if (mainImage != null)
        {
            mainRectTransform = mainImage.GetComponent<RectTransform>();
            // The size is read once here and reused by later setups.
            mainWidth = mainRectTransform.rect.width;
            mainHeight = mainRectTransform.rect.height;
            
            // Автоматически растягиваем все дочерние Image по размеру главного
            SetupChildImages();
        }

        UpdateStatistics();
    }

    private void SetupChildImages()
    {
        // Настраиваем все изображения, чтобы они занимали полную площадь главного
        SetupImageTransform(playerImage);
        SetupImageTransform(netralImage);
        SetupImageTransform(botsOneImage);
        SetupImageTransform(botsTwoImage);
        SetupImageTransform(botsTreeImage);
    }

    private void SetupImageTransform(Image image)
    {
        if (image == null) return;

        RectTransform imgRect = image.GetComponent<RectTransform>();
        if (imgRect != null)
        {
            // Проверяем, является ли главный объект родителем
            if (image.transform.parent != mainImage.transform)
            {
                // Ensures each segment's anchors are relative to the main image.
                image.transform.SetParent(mainImage.transform);
            }

            // Сбрасываем трансформацию
            imgRect.localPosition = Vector3.zero;
            imgRect.localRotation = Quaternion.identity;
            
            // Устанавливаем размер
            imgRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, mainWidth);
            // The anchor and offset changes below override this size: anchors (0,0)–(0,1) with
            // zero offsets make the image zero-width and full-height until UpdateImage sets its
            // share.
            imgRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mainHeight);

            // Настраиваем якоря (растянуть по левому краю)
            imgRect.anchorMin = new Vector2(0, 0);
            imgRect.anchorMax = new Vector2(0, 1);
            imgRect.offsetMin = Vector2.zero;
            imgRect.offsetMax = Vector2.zero;

            // Сбрасываем локальный масштаб
            imgRect.localScale = Vector3.one;
        }
    }
    void Update()
    {
        UpdateStatistics();
    }

    void UpdateStatistics()
    {
        // mainRectTransform is set only in Start when mainImage exists, so nothing is laid out
        // before then.
        if (gameManager == null || mainImage == null || mainRectTransform == null)
            return;

        int player = gameManager.playerCount;
        int netral = gameManager.netralCount;
        int botOne = gameManager.botOneCount;
        int botsTwo = gameManager.botsTwoCount;
        int botsTree = gameManager.botsTreeCount;

        int total = player + netral + botOne + botsTwo + botsTree;
        
        // With all counts at zero, this returns early, leaving the previous layout on screen.
        if (total == 0)
            return;

        // Вычисляем проценты
        float playerPercent = (float)player / total;
        float netralPercent = (float)netral / total;
        float botOnePercent = (float)botOne / total;
        float botsTwoPercent = (float)botsTwo / total;
        float botsTreePercent = (float)botsTree / total;

        // Обновляем изображения, начиная с левого края
        float currentX = 0f;

        // Player image
        UpdateImage(playerImage, playerPercent, ref currentX);

        // Netral image
        UpdateImage(netralImage, netralPercent, ref currentX);

        // Bot one image
        UpdateImage(botsOneImage, botOnePercent, ref currentX);

        // Bots two image
        UpdateImage(botsTwoImage, botsTwoPercent, ref currentX);

        // Bots tree image
        UpdateImage(botsTreeImage, botsTreePercent, ref currentX);
    }

    /// <summary>
    /// For those shares, the player spans anchors 0–0.5, neutral 0.5–0.75 and bot one 0.75–1. The
    /// two zero shares are hidden.
    /// </summary>
    void UpdateImage(Image image, float percent, ref float currentX)
    {
        // A missing or empty segment returns before currentX advances, so the next segment starts
        // where the previous visible one ended.
        if (image == null || percent <= 0)
        {
            if (image != null)
                image.enabled = false;
            return;
        }

        image.enabled = true;
        RectTransform rectTransform = image.GetComponent<RectTransform>();
        
        if (rectTransform != null)
        {
            // Устанавливаем позицию и размер с помощью якорей
            // Left edge = currentX, Right edge = currentX + percent
            rectTransform.anchorMin = new Vector2(currentX, 0f);
            rectTransform.anchorMax = new Vector2(currentX + percent, 1f);
            // Zero offsets make the anchors alone define the edges, so the rect matches its share
            // exactly.
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;

            // Сбрасываем локальный масштаб
            rectTransform.localScale = Vector3.one;
        }

        currentX += percent;
    }

    // Публичный метод для обновления статистики вручную
    public void RefreshStatistics()
    {
        // Reapplies the child setup using the size cached in Start, so a resized main image is not
        // picked up.
        SetupChildImages();
        UpdateStatistics();
    }

    // Метод для сброса и переконфигурации всех изображений
    [ContextMenu("Reset All Images")]
    private void ResetAllImages()
    {
        // Exposed on the component's context menu in the inspector, and redoes the child setup
        // without recomputing shares.
        SetupChildImages();
    }
}
