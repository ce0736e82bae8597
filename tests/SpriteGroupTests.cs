/*
 * Runs the sprite group components through the test engine on one SpriteRenderer made for each
 * test. Each test sets private fields by name through Host before any frame runs, then reads the
 * sprite's alpha or colour after set spans of run time.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SpriteGroupTests : Fresh
{
    private readonly SpriteRenderer sprite;

    public SpriteGroupTests()
    {
        sprite = Host.Make("sprite").AddComponent<SpriteRenderer>();
    }

    [Fact]
    public void TweenWaitsItsDelayThenFadesOnceAndPlaysAgainAfterReset()
    {
        SpriteGroupTweenAlpha tween = Host.Make("group").AddComponent<SpriteGroupTweenAlpha>();
        Host.Set(tween, "_from", 0f);
        Host.Set(tween, "_to", 1f);
        Host.Set(tween, "interval", 1f);
        Host.Set(tween, "delay", 1f);
        Host.Field<List<SpriteRenderer>>(tween, "tween_groups").Add(sprite);
        int finished = 0;
        tween.OnFinish.AddListener(() => finished++);
        tween.enabled = false;
        sprite.SetColor(0.3f);

        // Traced with delay 1 and interval 1: at 0.9 s the alpha is still the 0.3 set above, at
        // 1.5 s it is part way between 0.3 and 0.7, and by 2.5 s it is 1 with one finish event.
        tween.Play();
        Engine.Run(0.9f);
        Assert.Equal(0.3f, sprite.color.a);
        Engine.Run(0.6f);
        Assert.InRange(sprite.color.a, 0.3f, 0.7f);
        Engine.Run(1f);
        Assert.Equal(1f, sprite.color.a);
        Assert.Equal(1, finished);
        Assert.True(tween.IsFinished);
        Assert.False(tween.IsPlaying);

        // After the reset the fade runs again from _from, 0, so at 1.2 s (0.2 s into the fade) the
        // alpha lies below 0.3.
        tween.ResetParam();
        tween.Play();
        Engine.Run(1.2f);
        Assert.InRange(sprite.color.a, 0f, 0.3f);
        Engine.Run(1f);
        Assert.Equal(2, finished);
    }

    [Fact]
    public void GroupColourReachesItsSprites()
    {
        SpriteGroup group = Host.Make("group").AddComponent<SpriteGroup>();
        Host.Field<List<SpriteRenderer>>(group, "groups").Add(sprite);
        Host.Set(group, "color", new Color(1f, 0f, 0f, 0.5f));
        Engine.Step();
        Assert.Equal(new Color(1f, 0f, 0f, 0.5f), sprite.color);
    }
}
