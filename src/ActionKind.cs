/// <summary>
/// Names the player actions by number from 0 to 31, with stand as the default zero value and NULL
/// last; jump_08 to jump_25 take the consecutive values 13 to 30.
/// </summary>
public enum ActionKind
{
    stand = 0,

    leftHand = 1,
    rightHand = 2,

    skyTouch = 3,
    sky_inwater = 4,
    underWave = 5,
    armpull = 6,
    armpullLeft = 7,
    armpullRight = 8,
    armpullUp = 9,
    succeed = 10,
    failed = 11,
    jumpUp = 12,
    jump_08 = 13,
    jump_09 = 14,
    jump_10 = 15,
    jump_11 = 16,
    jump_12 = 17,
    jump_13 = 18,
    jump_14 = 19,
    jump_15 = 20,
    jump_16 = 21,
    jump_17 = 22,
    jump_18 = 23,
    jump_19 = 24,
    jump_20 = 25,
    jump_21 = 26,
    jump_22 = 27,
    jump_23 = 28,
    jump_24 = 29,
    jump_25 = 30,
    NULL = 31
}
