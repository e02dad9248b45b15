/*
 * Checks the loader on its own in an empty engine. After two frames its percentage must have left
 * 0%. Within ten more frames it must open build index 1 with the bar full at 100%, the static data
 * lists filled and the level table readable at level 27.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LoaderTests : GameTest
{
    [Fact]
    public void LoaderParsesTheDataAndLoadsTheMainScene()
    {
        int built = -1;
        SceneManager.sceneLoaded += (scene, mode) => built = scene.buildIndex;
        JsonParserScript loader = Make<JsonParserScript>();

        Frames(2);
        Assert.NotEqual("0%", loader.percentDisplay.text);
        Frames(10);

        Assert.Equal(1, built);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal("100%", loader.percentDisplay.text);
        Assert.Equal(1f, loader.imageFill.fillAmount);
        Assert.NotEmpty(JsonParserScript.livingTvList);
        Assert.NotEmpty(JsonParserScript.bedWallassetsList);
        Assert.True(JsonParserScript.GetNextLevelRequirementsData(27).xpRequired > 0);
        Assert.Empty(Host.Errors);
    }
}
