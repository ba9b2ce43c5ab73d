/*
 * Checks the shop and the coin packs: a skin bought and then equipped, a pack granted only on a
 * paid store answer, a skin the coins cannot cover, and an owned skin that is only equipped.
 */
using UnityEngine;
using Xunit;

public class ShopTests
{
    [Fact]
    public void ASkinIsBoughtThenEquippedAndWornOnClosing()
    {
        Play.Start("termsOfServiceShown=1;shop=1", "{\"coins\":120}");
        string view = Play.Do("click shopButton");
        Assert.Contains("SkinItem0: Equipped", view);
        Assert.Contains("SkinItem2: 100", view);

        // Skin 2 costs 100, so 120 coins leave 20, both shown and saved.
        view = Play.Do("click SkinItem2");
        Assert.Contains("audio play Buy", view);
        Assert.Contains("SkinItem2: Owned", view);
        Assert.Contains("coinsTextShop: 20", view);
        Assert.Equal(20, Persistency.Load().coins);

        // Clicking an owned skin equips it, and closing the shop dresses the player in it.
        view = Play.Do("click SkinItem2", "click closeShopButton");
        Assert.Contains("SkinItem2: Equipped", view);
        Assert.Equal(2, Persistency.Load().equippedSkin);
        Assert.Equal("Skin2", Play.Find("Player").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void ACoinPackIsGrantedOnlyWhenTheStoreAnswersPaid()
    {
        Play.Start();
        string view = Play.Do("click purchasesButton", "click buy1500Button");
        Assert.Contains("store purchase 1500coins unpaid", view);
        Assert.DoesNotContain("attribution", view);
        Assert.Equal(0, Persistency.Load().coins);

        // Makes the next purchase answer paid, so the second click grants the 1500 coins, reports
        // attribution and makes the arcade button usable.
        Store.PayNextPurchase();
        view = Play.Do("click buy1500Button");
        Assert.Contains("attribution purchase 1500coins EUR 1500 0.00133", view);
        Assert.Contains("coinsTextPurchases: 1500", view);
        Assert.Equal(1500, Persistency.Load().coins);
        Assert.True(Play.Game.playArcadeButton.GetComponent<UnityEngine.UI.Button>().interactable);
    }

    [Fact]
    public void ASkinTheCoinsDoNotCoverStaysUnboughtAndAnOwnedOneIsOnlyEquipped()
    {
        Play.Start("termsOfServiceShown=1;shop=1", "{\"coins\":60,\"boughtSkins\":[0,4],\"equippedSkin\":0}");
        // With 60 coins, skin 3 is not bought and no coins are taken.
        string view = Play.Do("click shopButton", "click SkinItem3");
        Assert.DoesNotContain("audio play Buy", view);
        Assert.Equal(60, Persistency.Load().coins);

        // Skin 4 is already owned, so SetItemAsBought only equips it and keeps the 60 coins
        // despite the price of 400.
        Assert.Equal("equipped", Play.Game.SetItemAsBought(4, 400));
        Assert.Equal(new[] { 60, 4 }, new[] { Persistency.Load().coins, Persistency.Load().equippedSkin });
    }
}
