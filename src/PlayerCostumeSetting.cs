/*
 * A ScriptableObject asset of costume data, serialized and exposed only through getters, so code
 * can read a costume but never change it. The skirt and hand-cover flags match the extra flags
 * that the rig's bottom and prop pieces take.
 */
using UnityEngine;

// One driver costume: its tag, its rarity and the sprite of each part (null when it has no such part).
public class PlayerCostumeSetting : ScriptableObject
{
    #region Fields

    [SerializeField]
    private string costumeTag;
    [SerializeField]
    private ItemRarity costumeRarity;
    [SerializeField]
    private Sprite hat, head, torso, shoulder, forearmFront, forearmBack, bottom, thigh, shin, foot, prop;
    [SerializeField]
    private bool isBottomSkirt;
    [SerializeField]
    private bool shouldPropCoverHand;

    #endregion

    #region Properties

    public string _CostumeTag { get { return costumeTag; } }
    /// <summary>
    /// Rarity DEFAULT counts as unlocked without any saved unlock, as CostumeHead checks.
    /// </summary>
    public ItemRarity _CostumeRarity { get { return costumeRarity; } }
    public Sprite _Hat { get { return hat; } }
    /// <summary>
    /// A null sprite means the costume has no such part, and CostumeHead then hides its head image.
    /// </summary>
    public Sprite _Head { get { return head; } }
    public Sprite _Torso { get { return torso; } }
    public Sprite _Shoulder { get { return shoulder; } }
    public Sprite _ForearmFront { get { return forearmFront; } }
    public Sprite _ForearmBack { get { return forearmBack; } }
    public Sprite _Bottom { get { return bottom; } }
    public Sprite _Thigh { get { return thigh; } }
    public Sprite _Shin { get { return shin; } }
    public Sprite _Foot { get { return foot; } }
    public Sprite _Prop { get { return prop; } }
    public bool _IsBottomSkirt { get { return isBottomSkirt; } }
    public bool _ShouldPropCoverHand { get { return shouldPropCoverHand; } }

    #endregion
}
