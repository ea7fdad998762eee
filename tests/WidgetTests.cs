/*
 * Tests of small UI components, each built on a bare GameObject with its inspector fields wired by
 * Wire.Set. Engine.Reset runs before and after every test.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class WidgetTests : IDisposable
{
    public WidgetTests()
    {
        Engine.Reset();
    }

    public void Dispose()
    {
        Engine.Reset();
    }

    [Fact]
    public void CheckBoxTogglesOnTap()
    {
        var go = new GameObject("checkbox");
        var check = go.AddComponent<Image>();
        var box = go.AddComponent<CheckBoxButton>().Set("checkImage", check);
        bool? reported = null;
        box.OnActiveChanged = _active => reported = _active;

        // The first tap turns the box off: the check image is hidden and false is reported; a
        // second tap turns it on again.
        box.OnPointerClick(new PointerEventData());

        Assert.False(check.enabled);
        Assert.False(reported);
        box.OnPointerClick(new PointerEventData());
        Assert.True(box.Active);
    }

    [Fact]
    public void ExpSliderClampsItsFill()
    {
        var go = new GameObject("slider");
        var slider = go.AddComponent<ExpSlider>();
        slider.fillImage = go.AddComponent<Image>();

        // The value is clamped to the range 0 to 1, and the fill image follows it.
        slider.value = 1.5f;
        Assert.Equal(1f, slider.value);
        slider.value = -0.2f;
        Assert.Equal(0f, slider.value);
        slider.value = 0.4f;
        Assert.Equal(0.4f, slider.fillImage.fillAmount);
    }

    [Fact]
    public void SnowSwipeSetsItsTexts()
    {
        var go = new GameObject("snow");
        var text = go.AddComponent<Text>();
        var manager = go.AddComponent<SnowSwipeAnimManager>().Set("storageCount", text);

        // Trace: the count starts at 44 of 80, one increment makes 45, and the multiple increment
        // adds three, making 48.
        manager.InitCount();
        Assert.Equal("44/80", text.text);
        manager.IncrementCount();
        Assert.Equal("45/80", text.text);
        manager.IncrementMultCount();
        Assert.Equal("48/80", text.text);
    }

    [Fact]
    public void PeopleTweenAddsItsTweenOnWake()
    {
        var go = new GameObject("people");
        go.AddComponent<PeopleTween>();

        // Waking adds exactly one TweenColor.
        Assert.Single(go.GetComponents<TweenColor>());
    }
}
