/*
 * Drives the settings window and the chat area of a running game. The first two tests check that
 * the music switch disables only the map music and that a hook time is saved in milliseconds. The
 * third checks where chat lines and tips are placed, and when an old tip is removed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsChatTests
{
    const string W = "UIRoot/settingPanel/";

    [Fact]
    public void TheGameMusicSwitchMutesTheMapsMusic()
    {
        var ui = InGame.Enter();
        // The map music plays through _tenLoopSound's AudioSource, so the test waits until it
        // starts before switching it off.
        var music = ui._tenLoopSound.GetComponent<AudioSource>();
        Play.Until(() => music.isPlaying);
        Assert.Equal("Audio/10301", music.clip.name);//土城's music
        InGame.OpenSettings();
        Play.Do("click " + W + "MusicTab", "click " + W + "MusicSettingPanel/GameMusic", "wait 0.1");
        // The switch disables the component rather than just stopping it.
        Assert.False(music.enabled);
        Assert.True(ui._UseItemSound.GetComponent<AudioSource>().enabled);//an incidental sound stays on
    }

    [Fact]
    public void AHookTimeKeepsItsMilliseconds()
    {
        InGame.Enter();
        var hook = GameObject.Find("Game").GetComponent<HookController>();
        InGame.OpenSettings();
        Play.Do("click " + W + "HookTab", "type " + W + "HookPanel/mEscapeHPTimeLabel 3500", "click " + W + "HookPanel/SaveButton");
        Assert.Equal("3500", GameObject.Find(W + "HookPanel/mEscapeHPTimeLabel").GetComponent<UILabel>().text);
        // 3500 is kept as entered, in milliseconds, both on the HookController and in PlayerPrefs.
        Assert.Equal(3500, hook.mEscapeHPLowTime);
        Play.Do("type " + W + "HookPanel/mEscapeHPTimeLabel abc", "click " + W + "HookPanel/SaveButton");//not a number: the setting stays
        Assert.Equal(3500, hook.mEscapeHPLowTime);
        Assert.Equal(3500, PlayerPrefs.GetInt("hook_EscapeHPLowTime"));
    }

    [Fact]
    public void EachNewChatLineStandsBelowTheLastAndANewTipMovesTheOldOut()
    {
        var ui = InGame.Enter();
        Play.Server("say 张三 第一行");
        Play.Server("say 李四 第二行");
        Play.Until(() => ui._ChatMessage.GetComponentsInChildren<ChatMessageChatText>().Length == 2);
        var lines = ui._ChatMessage.GetComponentsInChildren<ChatMessageChatText>();
        // The newest line sits at y 0, and the earlier one is raised by exactly the newest line's
        // RealHeight.
        Assert.Equal(0f, lines[1].transform.localPosition.y);
        Assert.Equal(lines[1].RealHeight(), lines[0].transform.localPosition.y);

        Play.Server("alert 背包已满");
        Play.Until(() => ui._ChatMessage.TipLabelArr.Count == 1);
        var first = ui._ChatMessage.TipLabelArr[0];
        Play.Server("alert 金币不足");
        Play.Until(() => ui._ChatMessage.TipLabelArr.Count == 2);
        Play.Do("wait 0.1");
        // Within 0.1 s the older tip has moved up while the new one takes y 0.
        Assert.True(first.transform.localPosition.y > 0f);
        Assert.Equal(0f, ui._ChatMessage.TipLabelArr[1].transform.localPosition.y);
        Play.Do("wait 0.3");
        // After a further 0.3 s only the new tip is left in TipLabelArr.
        Assert.Equal("金币不足", ui._ChatMessage.TipLabelArr.Single().Label.text);
    }
}
