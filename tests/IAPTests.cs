/*
 * Checks in-app purchases through the base scene: the gold offer, purchases refused or approved by
 * the test store, a store that fails to start, a non-consumable granted once and only in the base,
 * manual restore, a free bonus item and items sent from the cloud. Start builds the persistent
 * managers, points their config at a temp server folder holding the given text, then loads the
 * base scene. Buy asks the IAPManager for a sku directly. The static m and b are set anew by each
 * test, so they have to be assigned before Buy or any assertion uses them.
 */
using Billing;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class IAPTests
{
    static Managers m;
    static BaseScene b;

    static void Start(string config = "")
    {
        m = Scenes.Persistent();
        // The config text is written to the test's own server folder; with the default empty text
        // no server keys are set.
        m.config.serverUrl = Game.Server(config);
        b = Scenes.Base();
        Engine.Run(0.2f);
    }

    static void Buy(string sku)
    {
        m.iap.GetComponent<IAPManager>().BuySku(sku);
        Engine.Run(0.1f);
    }

    [Fact]
    public void TheGoldOfferGrantsNothingUnpaidAndGoldWhenPaidThenCloses()
    {
        Game.New();
        Start();
        MessageBox.ShowGoldInApp();
        Assert.Equal("Add 100 gold", b.boxButtons[4].GetComponent<IAP_click_Purchase>().nameText.text);
        Assert.Equal("$0.99", b.boxButtons[4].GetComponent<IAP_click_Purchase>().priceText.text);
        // With no approval from AppStore the click grants nothing and closes the IAP window, but
        // the message box stays open.
        b.boxButtons[4].SendMessage("Click");
        Engine.Run(0.1f);
        Assert.Equal(0, Player.gold);
        Assert.False(m.iapWindow.activeSelf);
        Assert.True(MessageBox.IsOpen());

        // Approve takes a count matching the purchases the test expects to succeed; the approved
        // click adds 100 gold, shows the purchase info and closes the box.
        AppStore.Approve(1);
        b.boxButtons[4].SendMessage("Click");
        Engine.Run(0.1f);
        Assert.Equal(100, Player.gold);
        Assert.True(Player.HaveAnyInAppPurchases());
        Assert.Equal(Trl.GetFormat("tIAPurchasedInfo", "100 gold"), Game.Unwrapped(m.iapText));
        Assert.False(MessageBox.IsOpen());
    }

    [Fact]
    public void AFailedStoreShowsNoPriceAndTheNotInitialisedInfo()
    {
        Game.New();
        AppStore.available = false;
        Start();
        MessageBox.ShowGoldInApp();
        Assert.Equal("", b.boxButtons[4].GetComponent<IAP_click_Purchase>().priceText.text);
        Buy("gold_100");
        Assert.Equal(Trl.Get("tIAPNotInitializedProperly"), Game.Unwrapped(m.iapText));
    }

    [Fact]
    public void AnOwnedNonConsumableIsGrantedOnceAndOnlyInTheBase()
    {
        Game.New();
        AppStore.Approve(1);
        // The pack is bought before any scene exists; after loading Flight it is still not
        // granted, and loading the base then gives 300 gold and 3000 fuel.
        AppStore.Purchase("starter_pack", (sku, ok) => { });
        m = Scenes.Persistent();
        SceneManager.LoadScene("Flight");
        Engine.Run(0.2f);
        Assert.Equal(0, Player.gold);
        b = Scenes.Base();
        Engine.Run(0.2f);
        Assert.Equal(300, Player.gold);
        Assert.Equal(3000, Player.fuel);

        // Reset and Restart keep only what was saved, and starting again does not grant the pack a
        // second time.
        Engine.Reset();
        Game.Restart();
        Start();
        Assert.Equal(300, Player.gold);
    }

    [Fact]
    public void AManualRestoreListsTheRestoredItemsOrSaysThereAreNone()
    {
        Game.New();
        Platform.steam = true;
        Start();
        m.iap.SendMessage("OnManualRestore");
        Engine.Run(0.1f);
        // With nothing bought, restore says there are no items; after a purchase it lists the pack
        // by name.
        Assert.Equal(Trl.Get("tIAPManualRestoreMsgNoItems"), Game.Unwrapped(m.iapText));

        AppStore.Approve(1);
        Buy("starter_pack");
        m.iap.SendMessage("OnManualRestore");
        Engine.Run(0.1f);
        Assert.Equal(Trl.Get("tIAPManualRestoreMsgRestoredItems") + "\n   Starter pack", m.iapText.text);
        Assert.Equal(300, Player.gold);
    }

    [Fact]
    public void TheFreeBonusItemFollowsAPurchaseOncePerId()
    {
        Game.New();
        // The config ties bonus id 7 to gold_100: the first purchase brings 100 gold, and the
        // second only adds its fuel, so 5000 twice gives 10000.
        Start("IAPFreeBonusItem=7 gold_100");
        AppStore.Approve(2);
        Buy("fuel_5000");
        m.iapWindow.SetActive(false);
        Engine.Run(0.1f);
        Assert.Equal(100, Player.gold);
        Assert.Equal(Trl.GetFormat("tIAPReceivedFreeBonusItem", "100 gold"), Game.Unwrapped(m.iapText));
        m.iapWindow.SetActive(false);
        Buy("fuel_5000");
        m.iapWindow.SetActive(false);
        Engine.Run(0.1f);
        Assert.Equal(100, Player.gold);
        Assert.Equal(10000, Player.fuel);
    }

    [Fact]
    public void ItemsFromTheCloudAreGrantedInTheBaseAndTheNextPurchaseIsFree()
    {
        Game.New();
        // The cloud string holds skus split by ';' with markers the game reads; after 3.5 s both
        // items are granted and the string is emptied.
        CloudSave_UserSession.add_sku_items = "gold_100;(prize)fuel_5000;*";
        Start();
        Engine.Run(3.5f);
        Assert.Equal(100, Player.gold);
        Assert.Equal(5000, Player.fuel);
        Assert.StartsWith(Trl.Get("tInfoTournamentPrizeFromCloud") + "\n100 gold\n5000 fuel\n", m.iapText.text);
        Assert.Equal(string.Empty, CloudSave_UserSession.add_sku_items);
        // This purchase succeeds with no Approve call, adding 550 to the 100 already held.
        Buy("gold_550");
        Assert.Equal(650, Player.gold);
    }
}
