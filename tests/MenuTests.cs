using System.Linq;
using Xunit;

public class MenuTests
{
    [Fact]
    public void StartLoadsTheMenuWithOneGameManagerAndFadesInTheStartButton()
    {
        using Play play = new Play();
        Assert.Equal("0", play.Field("Start", "alpha"));
        play.Run("wait 5");
        Assert.Contains("scene: Menu", play.Show());
        Assert.Equal("1", play.Field("Start", "alpha"));
        Assert.Contains("QualityText: Quality: High (alpha 1)", play.Show());
        Assert.Equal("True", play.Field("MusicButton", "isbuttonPress"));
        Assert.Single(play.Run("inspect GameManager").Split("\n"), l => l.Trim() == "GameManager");
    }
}
