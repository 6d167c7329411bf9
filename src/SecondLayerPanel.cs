/*
 * Declares three state enums, each starting at Null = 0, so a default-initialized field reads as
 * Null.
 */
using UnityEngine;

public enum SecondLayerState
{
    Null = 0
    ,Setting
    ,Daily
    ,Rate
    ,NotEnough
    ,Sale
    ,UnlockConfirm
}

public enum ThirdLayerState
{
    Null = 0
    , Staff
    , VideoReward
}

public enum NotEnoughType
{
    Null = 0
    , Money
    , Gem
    , Item
}
