/*
 * Tutorial progress codes packed into a ushort: the high byte picks a step group and the low byte
 * a sub-step within it. Every freeplay value has high byte 0xFF, which no STEP value uses, and
 * NONE stays at zero.
 */
namespace ASClientOperations.Room.Game.TutorialBattle
{
    public enum eTutorialState : ushort
    {
        NONE = 0x0000,

        /// <summary>
        /// Chapter 1 groups start at high byte 0x01, and each later chapter starts ten higher
        /// (0x0b, 0x15, 0x1F, 0x29, 0x33). The middle number minus one is added to that start; for
        /// example, STEP_4_5_1 = 0x2301, where 0x23 is 35 = 31 + 4 and the low byte is 1.
        /// </summary>
        STEP_1_1_0 = 0x0100,
        STEP_1_1_1 = 0x0101,
        STEP_1_1_2 = 0x0102,
        STEP_1_1_3 = 0x0103,
        STEP_1_2_0 = 0x0200,
        STEP_1_2_1 = 0x0201,
        STEP_1_3_0 = 0x0300,
        STEP_1_3_1 = 0x0301,

        STEP_2_1_0 = 0x0b00,
        STEP_2_1_1 = 0x0b01,
        STEP_2_1_2 = 0x0b02,
        STEP_2_1_3 = 0x0b03,
        STEP_2_2_0 = 0x0c00,
        STEP_2_3_0 = 0x0d00,
        STEP_2_3_1 = 0x0d01,
        STEP_2_4_0 = 0x0e00,
        STEP_2_4_1 = 0x0e01,

        STEP_3_1_0 = 0x1500,
        STEP_3_1_1 = 0x1501,
        STEP_3_1_2 = 0x1502,
        STEP_3_2_0 = 0x1600,
        STEP_3_2_1 = 0x1601,


        STEP_4_1_0 = 0x1F00,
        STEP_4_1_1 = 0x1F01,
        STEP_4_1_2 = 0x1F02,
        STEP_4_1_3 = 0x1F03,
        STEP_4_2_0 = 0x2000,
        STEP_4_2_1 = 0x2001,
        STEP_4_3_0 = 0x2100,
        STEP_4_4_0 = 0x2200,
        STEP_4_5_0 = 0x2300,
        STEP_4_5_1 = 0x2301,
        STEP_4_6_0 = 0x2400,
        STEP_4_6_1 = 0x2401,

        STEP_5_1_0 = 0x2900,
        STEP_5_1_1 = 0x2901,
        STEP_5_1_2 = 0x2902,
        STEP_5_1_3 = 0x2903,
        STEP_5_2_0 = 0x2a00,
        STEP_5_3_0 = 0x2b00,
        STEP_5_4_0 = 0x2c00,
        STEP_5_4_1 = 0x2c01,

        STEP_6_1_0 = 0x3300,
        STEP_6_1_1 = 0x3301,
        STEP_6_1_2 = 0x3302,
        STEP_6_1_3 = 0x3303,
        STEP_6_2_0 = 0x3400,
        STEP_6_2_1 = 0x3401,
        STEP_6_3_0 = 0x3500,
        STEP_6_4_0 = 0x3600,
        STEP_6_5_0 = 0x3700,
        STEP_6_6_0 = 0x3800,
        STEP_6_6_1 = 0x3801,
        STEP_6_7_0 = 0x3900,
        STEP_6_8_0 = 0x3a00,
        STEP_6_8_1 = 0x3a01,
        STEP_6_9_0 = 0x3b00,
        STEP_6_10_0 =0x3c00,
        STEP_6_11_0 =0x3d00,
        STEP_6_11_1 =0x3d01,
        STEP_6_12_0 =0x3e00,
        STEP_6_12_1 =0x3e01,
        STEP_6_13_0 =0x3f00,
        STEP_6_14_0 =0x4000,
        STEP_6_15_0 =0x4100,
        STEP_6_15_1 =0x4101,
        STEP_6_15_2 =0x4102,
        STEP_6_16_0 =0x4200,
        STEP_6_17_0 =0x4300,
        STEP_6_17_1 =0x4301,
        STEP_6_17_2 =0x4302,
        STEP_6_18_0 =0x4400,
        STEP_6_19_0 =0x4500,
        STEP_6_19_1 =0x4501,

        /// <summary>
        /// Freeplay low bytes rise with the first number; for example, FREEPLAY_2_1 = 0xFF14, whose
        /// low byte is 20.
        /// </summary>
        FREEPLAY = 0xFF00,
        FREEPLAY_1_1 = 0xFF0A,
        FREEPLAY_1_2 = 0xFF0B,
        FREEPLAY_1_3 = 0xFF0C,
        FREEPLAY_1_4 = 0xFF0D,
        FREEPLAY_1_5 = 0xFF0E,
        FREEPLAY_2_1 = 0xFF14,
        FREEPLAY_2_2 = 0xFF15,
        FREEPLAY_3_1 = 0xFF1E,
        FREEPLAY_3_2 = 0xFF1F,
        FREEPLAY_3_3 = 0xFF20,
        FREEPLAY_4_1 = 0xFF28,
        FREEPLAY_4_2 = 0xFF29,
        FREEPLAY_4_3 = 0xFF2A,
        FREEPLAY_5_1 = 0xFF2B,
        FREEPLAY_5_2 = 0xFF2C,
        FREEPLAY_5_3 = 0xFF2D,
        FREEPLAY_5_4 = 0xFF2E,

        /// <summary>
        /// This equals FREEPLAY, so Enum.ToString on 0xFF00 may return either name, and comparisons
        /// cannot tell the two apart.
        /// </summary>
        BASE_STATE = 0xFF00,
    }
}
