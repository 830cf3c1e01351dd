/*
 * Settings for a reward popup: type, amount, display flags and two callbacks.
 */
#region

using System;

#endregion
public class FreeRewardPopupData
{
    public FreeRewardType rewardType;
    public int num;
    public bool showAd;
    public bool useCloseBtn;
    public Action getCallback;
    public Action closeCallback;
}
