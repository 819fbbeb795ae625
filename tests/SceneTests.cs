/*
 * Checks scene parts that need no network: the loading overlay's modes, pooled effects going back
 * to ObjectPool when their time runs out, UI motion scripts driven frame by frame, the random
 * choice of background and switching the text language. Each test starts from Scene.Build and
 * moves time on with PlayerLoop.Run or PlayerLoop.Frame. Find returns the first active component
 * of the given type in the built scene.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SceneTests
{
    static T Find<T>() where T : Component => (T)Object.FindObjectOfType(typeof(T));

    [Fact]
    public void LoadingShowsCircleOrIconOrNothing()
    {
        Scene scene = Scene.Build();
        Loading loading = Loading.Instance;
        Assert.False(loading.root.activeSelf);
        scene.Do("loading circle");
        // The tuple is root, loading1, loading2: circle shows loading1, and icon shows loading2.
        Assert.Equal((true, true, false), (loading.root.activeSelf, loading.loading1.activeSelf, loading.loading2.activeSelf));
        scene.Do("loading icon");
        Assert.Equal((true, false, true), (loading.root.activeSelf, loading.loading1.activeSelf, loading.loading2.activeSelf));
        scene.Do("loading off");
        Assert.False(loading.root.activeSelf);
    }

    [Fact]
    public void PooledEffectsReturnToThePoolWhenTheirTimeIsUp()
    {
        Scene scene = Scene.Build();
        GameObject spark = scene.effects[0], burst = scene.effects[1];
        Transform pool = ObjectPool.Instance.transform;
        scene.Do("effect");
        Assert.Equal(scene.effectLayer.transform, spark.transform.parent);
        // After 0.82 s the burst is hidden and back in the pool, while the spark lasts until 0.2 s
        // later.
        PlayerLoop.Run(0.82f);
        Assert.Equal((false, pool), (burst.activeSelf, burst.transform.parent));
        Assert.True(spark.activeSelf);
        PlayerLoop.Run(0.2f);
        Assert.Equal((false, pool), (spark.activeSelf, spark.transform.parent));

        scene.Do("effect");
        // Setting a new restore time on the running spark extends it, so it is still active at 1.5
        // s and gone by 2.02 s.
        spark.GetComponent<EffectRestore>().SetRestoreTime(2f);
        PlayerLoop.Run(1.5f);
        Assert.True(spark.activeSelf);
        PlayerLoop.Run(0.52f);
        Assert.False(spark.activeSelf);
    }

    [Fact]
    public void UiMotionRunsWhileActive()
    {
        Scene.Build();
        Transform lotus = Find<UI_Lotus>().transform, windMill = Find<UI_WindMill>().transform, bounce = Find<UI_Scalebounce>().transform;
        TweenScale cloud = Find<UI_RandomDelay>().GetComponent<TweenScale>();
        float farthest = 0f, biggest = 0f, turned = windMill.localEulerAngles.z;
        var cloudStates = new List<bool>();
        for (int frame = 0; frame < 3000; frame++)
        {
            PlayerLoop.Frame();
            farthest = System.Math.Max(farthest, System.Math.Abs(lotus.localPosition.x));
            biggest = System.Math.Max(biggest, bounce.localScale.x);
            // A state is added only when the tweener's enabled flag changes, so the list holds
            // alternations, and three or more entries mean it stopped and started again.
            if (cloudStates.Count == 0 || cloudStates[^1] != cloud.enabled)
                cloudStates.Add(cloud.enabled);
        }
        // The lotus swings around its default x, up to its largest move, and does not wander off.
        Assert.InRange(farthest, 5f, 15f);
        // The windmill is expected to have turned 3000 degrees over 3000 frames.
        Assert.Equal(turned + 3000f, windMill.localEulerAngles.z, 1f);
        Assert.InRange(biggest, 1.1f, 1.3f);
        Assert.True(cloudStates.Count >= 3, "the cloud's tweener stops and starts again");
        int played = int.Parse(Regex.Match(ScreenPrint.Take(), @"particles played (\d+)").Groups[1].Value);
        Assert.InRange(played, 30, 41);

        // Once the windmill object is inactive, a second of updates must leave its angle exactly
        // as it was.
        Find<UI_WindMill>().gameObject.SetActive(false);
        turned = windMill.localEulerAngles.z;
        PlayerLoop.Run(1f);
        Assert.Equal(turned, windMill.localEulerAngles.z);
    }

    [Fact]
    public void BackgroundShowsOneOfItsSpritesAtRandom()
    {
        var shown = new HashSet<string>();
        for (int seed = 0; seed < 10; seed++)
        {
            // Each of seeds 0 to 9 reseeds Unity's Random before a build; every sprite shown must
            // be one of the three names, and more than one must appear.
            Random.InitState(seed);
            Scene.Build();
            shown.Add(Find<SpriteRenderer>().sprite.name);
        }
        Assert.Subset(new HashSet<string> { "bg_morning", "bg_noon", "bg_night" }, shown);
        Assert.True(shown.Count > 1);
    }

    [Fact]
    public void LangChangesTheLanguageOfTextsAndAnUnknownCodeKeepsIt()
    {
        Scene scene = Scene.Build();
        TableDataManager table = Singleton<TableDataManager>.Instance;
        Assert.Equal("language FR", scene.Do("lang fr"));
        Assert.Equal("Vos données ont été sauvegardées.", table.GetLocalizeText(192));
        // An unknown code keeps the language already set, so texts still come out in French.
        Assert.Equal("language FR", scene.Do("lang xx"));
        Assert.Equal("Vos données ont été restaurées.", table.GetLocalizeText(195));
    }
}
