/*
 * Declares inspector settings for grid snapping, depth, scale, collider rounding and atlas
 * handling, and is marked to run in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SnapToGrid : MonoBehaviour
{
    public bool ConvertZToDepth;

    public int step = 1;

    public bool WidgetDepthToPanelDepth;

    public bool FlushZ;

    public bool ReplaceComponents;

    public bool roundColliders;

    public bool roundScale = true;

    public float scaleStep = 0.5f;

    public bool snapChildren;

    /// <summary>
    /// Private with a default of true, so it can't be changed from the inspector.
    /// </summary>
    private bool SnapOnlyFirstChildren = true;

    public bool FlushDepth;

    public bool ConvertDepthToZ;

    public bool AlwaysConvertDepthToZ;

    public bool GenerateDepth;

    public bool ReGenerateDepth;
    public int ReGenerateDepthStart;

    public int childrenStep = 1;

    public bool OnlyLabels;
    public bool DepthPlus;
    public bool DepthMinus;

    public bool ApplyToPrefabs;

    public UIAtlas atlasForChildren;

    /// <summary>
    /// Static, so it is shared by every instance and is not saved with the scene by Unity's
    /// serializer.
    /// </summary>
    public static UIAtlas atlasForChildrenLast;

    public bool executeAtlas;

    public UILabel labelSampleFontForChildren;
}
