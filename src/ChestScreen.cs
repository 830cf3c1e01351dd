/*
 * Chest screen: sets up the coin box on Init and, on every Show, forwards the call to the silver,
 * copper and gold chest helpers.
 */
using UnityEngine;

public class ChestScreen : UIBaseScreen
{
    [SerializeField]
    private SliverChestContainerHelp sliverHelp;
    [SerializeField]
    private CopperChestHelp copperHelp;
    [SerializeField]
    private GoldChestHelp goldHelp;

    public override void Init()
    {
        base.Init();
        InitializeCoinbox(true, true);
    }
    public override void Show()
    {
        base.Show();
        sliverHelp.Show();
        copperHelp.Show();
        goldHelp.Show();
    }
}
