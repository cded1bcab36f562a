using UnityEngine;

/// <summary>
/// Marks a perk's visual object placed on a segment: which perk, at what scale, on which segment.
/// </summary>
public class AttachedPerk : MonoBehaviour
{
    public Perk perkType;
    public float scale;
    public int attachedSegmentIndex;
}
