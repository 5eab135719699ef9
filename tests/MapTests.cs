using System.Linq;
using Xunit;

public class MapTests
{
    [Fact]
    public void TappingAnItemDuringPlayCountsItOnce()
    {
        using Play play = Play.InMap("Fishing Boat", 0);
        play.Run("tap Kooky1", "wait 2");
        Assert.Contains("ItemCount: 1/5 (alpha 1)", play.Show());
        Assert.Equal("0.2", play.Field("ItemBar", "fillAmount"));
        play.Run("tap Kooky1", "wait 2");
        Assert.Contains("ItemCount: 1/5 (alpha 1)", play.Show());
    }
}
