using System.Linq;
using LorriTia;
using Xunit;

[Collection("game")]
public class LoadingTests
{
    [Fact]
    public void BothModsLoadAndFavoriteResourcesInitializes()
    {
        Assert.Equal(new[] { "FavoriteResources", "ScheduleShift" }, Global.Instance.modManager.mods.Select(m => m.label.id));
        Assert.Equal("Favorite Resources", ModInfo.Name);
        Assert.Equal("FavoriteResources", ModInfo.Id);
        Assert.IsType<LorriTia.FavoriteResources.Settings>(ModInfo.Settings);
    }
}
