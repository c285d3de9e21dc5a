/*
 * Holds a shared palette of fixed 8-bit RGBA colours for UI and text, so every screen reads the
 * same values. Each entry is a static readonly Color32, built once when the class is first used,
 * and its channels cannot be assigned through the field. Several font colours come in pairs where
 * the darker entry is about half of the brighter one, channel by channel.
 */
using UnityEngine;
public static class UtilColor
{
    public static readonly Color32 DeepSkyBlue = new Color32(0, 191, 255, 255);
    public static readonly Color32 Orange = new Color32(239, 169, 2, 255);
    public static readonly Color32 Green = new Color32(47, 209, 34, 255);
    public static readonly Color32 Red = new Color32(255, 0, 0, 255);
    public static readonly Color32 Black = new Color32(0, 0, 0, 255);
    public static readonly Color32 White = new Color32(255, 255, 255, 255);
    /// <summary>
    /// Unlike the other grays this one is half transparent (alpha 128 of 255); GrayAlpha255 is the
    /// opaque version with the same RGB.
    /// </summary>
    public static readonly Color32 Gray = new Color32(128, 128, 128, 128);
    /// <summary>
    /// 178 of 255 is about 70% brightness, while Gray80 below, at 51, is 20%.
    /// </summary>
    public static readonly Color32 Gray30 = new Color32(178, 178, 178, 255);
    public static readonly Color32 Gray80 = new Color32(51, 51, 51, 255);
    /// <summary>
    /// Lighter than Gray and also half transparent, so elements drawn with it both fade and let
    /// what lies beneath show through.
    /// </summary>
    public static readonly Color32 GrayDisabled = new Color32(200, 200, 200, 128);
    /// <summary>
    /// Fully transparent; with alpha 0 the RGB channels have no visible effect.
    /// </summary>
    public static readonly Color32 Clear = new Color32(0, 0, 0, 0);
    /// <summary>
    /// Alpha 204 of 255 is 80% opacity, so the black mask dims what is behind it but lets a fifth
    /// show through.
    /// </summary>
    public static readonly Color32 AlertMaskColor = new Color32(0, 0, 0, 204);
    public static readonly Color32 PassRed = new Color32(240, 35, 35, 255);
    public static readonly Color32 FailedBlue = new Color32(16, 16, 141, 255);
    public static readonly Color32 CoconutsBrown = new Color32(69, 34, 0, 255);
    public static readonly Color32 Beige = new Color32(197, 150, 99, 255);
    public static readonly Color32 DarkBeige = new Color32(126, 100, 72, 255);
    public static readonly Color32 GreenOutline = new Color32(53, 71, 9, 255);
    public static readonly Color32 RedOutLine = new Color32(71, 9, 40, 255);
    public static readonly Color32 GrayOutLine = new Color32(77, 74, 72, 255);
    /// <summary>
    /// Multiplying a colour by white leaves its RGB unchanged, so as a multiplier this only scales
    /// alpha, to about 50% here and about 33% for Alpha85.
    /// </summary>
    public static readonly Color32 Alpha128 = new Color32(255, 255, 255, 128);
    public static readonly Color32 Alpha85 = new Color32(255, 255, 255, 85);
    public static readonly Color32 GrayAlpha255 = new Color32(128, 128, 128, 255);
    public static readonly Color32 GrayBingo = new Color32(80, 80, 80, 255);
    public static readonly Color32 YellowBingo = new Color32(255, 255, 128, 255);
    public static readonly Color32 FontYellow = new Color32(255, 243, 128, 255);
    public static readonly Color32 FontPurple = new Color32(127, 242, 255, 255);
    public static readonly Color32 FontGray = new Color32(226, 205, 199, 255);
    /// <summary>
    /// Each channel is about half of FontYellow (255, 243, 128); the same halving links
    /// FontDarkPurple to FontPurple, FontFriendGrayYellow to FontFriendYellow and FontGuildGrayBlue
    /// to FontGuildBlue.
    /// </summary>
    public static readonly Color32 FontDarkYellow = new Color32(128, 122, 64, 255);
    public static readonly Color32 FontDarkPurple = new Color32(64, 121, 128, 255);
    public static readonly Color32 FontFriendYellow = new Color32(255, 220, 72, 255);
    public static readonly Color32 FontFriendGrayYellow = new Color32(128, 110, 36, 255);
    public static readonly Color32 FontGuildBlue = new Color32(84, 215, 255, 255);
    public static readonly Color32 FontGuildGrayBlue = new Color32(42, 107, 128, 255);
    public static readonly Color32 FontTextColor = new Color32(255, 232, 199, 255);
    public static readonly Color32 FontTextAlpha128Color = new Color32(255, 232, 199, 128);
    /// <summary>
    /// Half of FontTextAlpha128Color's RGB with the same alpha 128; FontGrayTextColor below is its
    /// opaque form.
    /// </summary>
    public static readonly Color32 FontGrayTextAlpha128Color = new Color32(128, 116, 99, 128);
    public static readonly Color32 FontGrayTextColor = new Color32(128, 116, 99, 255);
    public static readonly Color32 Font255228192TextColor = new Color32(255, 228, 192, 255);
    public static readonly Color32 FontOutLine = new Color32(68, 25, 34, 255);
    public static readonly Color32 FontDisableOutLine = new Color32(34, 12, 17, 255);
    public static readonly Color32 FontDisableOutLine2 = new Color32(60, 43, 41, 255);
    public static readonly Color32 FontGrayOutLine = new Color32(58, 43, 41, 255);
    public static readonly Color32 GroupingReadyFontColor = new Color32(198, 182, 177, 255);
    public static readonly Color32 FreeTeamGoFontColor = new Color32(255, 130, 46, 255);
    /// <summary>
    /// Same value as FreeTeamGoFontColor but a separate field, so changing one does not change the
    /// other.
    /// </summary>
    public static readonly Color32 FreeTeamReadyFontColor = new Color32(255, 130, 46, 255);
    public static readonly Color32 InvalidButtonColor = new Color32(128, 128, 128, 255);
    public static readonly Color32 AttrKindNon = new Color32(83, 71, 65, 255);
    public static readonly Color32 AttrKindFire = new Color32(222, 102, 49, 255);
    public static readonly Color32 AttrKindWater = new Color32(44, 221, 192, 255);
    public static readonly Color32 AttrKindWood = new Color32(165, 242, 76, 255);
    public static readonly Color32 TypeKindAttack = new Color32(255, 92, 92, 255);
    public static readonly Color32 TypeKindUniversal = new Color32(185, 136, 255, 255);
    public static readonly Color32 TypeKindDefense = new Color32(41, 171, 226, 255);
    public static readonly Color32 TypeKindHeal = new Color32(239, 127, 229, 255);
    public static readonly Color32 BadgeYellowFont = new Color32(253, 236, 100, 255);
    /// <summary>
    /// About half of BadgeYellowFont on each channel, 253, 236, 100 down to 126, 118, 50.
    /// </summary>
    public static readonly Color32 BadgeDarkYellowFont = new Color32(126, 118, 50, 255);
    //전투 캠페인
    public static readonly Color32 BattleCampaignWin = new Color32(255, 169, 44, 255);
    public static readonly Color32 BattleCampaignLose = new Color32(0, 207, 255, 255);
}
