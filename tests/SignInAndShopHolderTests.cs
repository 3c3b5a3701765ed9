// The sign-in buttons and the shop's sliding holder.
using UnityEngine;
using Xunit;

public class SignInAndShopHolderTests : GameTest
{
    [Fact]
    public void SignInButtonGoesThroughSocialService()
    {
        Load("GamePlay");
        Run("press Buttons.SignOut", "press Buttons.SignIn");
        Assert.True(Social.localUser.authenticated);
    }

    [Fact]
    public void SelectingACardSlidesTheHolderWithAnEaseOut()
    {
        Load("GamePlay");
        IStore.Give("char3", 1);
        Load("Purchase");
        RectTransform holder = GameObject.Find("Characters").GetComponent<RectTransform>();
        Assert.Equal(1100f, holder.anchoredPosition.x, 0.01f);

        Run("wait 0.1", "click char3", "wait 0.1");
        float start = holder.anchoredPosition.x;
        Run("wait 0.1");

        // Half the time in, an ease-out is well past half of the way to 500; a linear slide is not.
        Assert.True(start - holder.anchoredPosition.x > 0.7f * (start - 500f));
        Run("wait 0.2");
        Assert.Equal(500f, holder.anchoredPosition.x, 0.01f);
    }
}
