/*
 * Drives the game through the shared test base: each fact logs in with a tailored record, taps UI
 * objects by path, advances time with Wait, then checks which objects are shown, what texts,
 * sprites and video URLs read and what the saved record holds. The facts cover config lookups,
 * ad-gated unlocks with no fill or an early close, backgrounding, review paging, the love-test
 * revive and cap, replay and cut-scene paths, screen recording and the choice of share file. Ad
 * fakes on LGSDK are set before the tap that requests the ad, so that request already sees them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ss.union.game.sdk;
using FenvaDex.Union;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void Score2Item_matches_an_exact_score_then_a_range_else_row_one()
    {
        ConfigTable table = ConfigTable.Instance;
        // Score 3 has a row of its own, 5 is caught by the range of row 4, and 99 matches neither,
        // so row 1 is returned as the fallback.
        Assert.Equal(3, Field(table.Score2Item(3), "id"));
        Assert.Equal(4, Field(table.Score2Item(5), "id"));
        Assert.Equal(1, Field(table.Score2Item(99), "id"));
    }

    [Fact]
    public void Start_without_points_unlocks_after_a_reward_ad()
    {
        LoginAt(1, 1);
        Tap("ChapterMain/StartBtn");
        // The mask stays up while the reward ad is pending, and the chapter moves from 1 to 2 only
        // once the ad is watched.
        Assert.True(Shown("AdMask"));
        WatchAd();
        Assert.False(Shown("AdMask"));
        Assert.Equal(2, Record.Chapter);
        Wait(1);
        Assert.EndsWith("movie_200.mp4", Video.url);
    }

    [Fact]
    public void Start_with_no_ad_fill_gives_up_after_the_retries_with_a_tip()
    {
        LGSDK.AdFill = false;
        LoginAt(1, 1);
        Tap("ChapterMain/StartBtn");
        // At 25.5 seconds the mask is still up. One more second ends the retries, which closes the
        // mask and shows the expected tip, and nothing is unlocked. The tip is gone two seconds
        // later.
        Wait(25.5f);
        Assert.True(Shown("AdMask"));
        Wait(1);
        Assert.False(Shown("AdMask"));
        Assert.True(Shown("CommonTipsUI"));
        Assert.Equal("加载视频失败,请稍候重试", Text("TipsTxt"));
        Assert.False(Shown("UnlockUI"));
        Assert.Equal(1, Record.Chapter);
        Wait(2);
        Assert.False(Shown("CommonTipsUI"));
    }

    [Fact]
    public void Background_pauses_the_video_and_the_return_prepares_it_again()
    {
        Login();
        Tap("ChapterMain/ContinueBtn");
        Wait(2);
        // While paused the video must stop but VideoUI stays open. After resuming, 2.5 seconds are
        // allowed for it to prepare and play again before the question panel appears.
        Host.Pause(true);
        Wait(5);
        Assert.False(Video.isPlaying);
        Assert.True(Shown("VideoUI"));
        Host.Pause(false);
        Wait(2.5f);
        Assert.True(Video.isPlaying);
        Wait(1);
        Assert.True(Shown("QuestionUI"));
    }

    [Fact]
    public void Tickets_at_the_daily_cap_show_the_tips_dialog_instead_of_the_offer()
    {
        // An AdvPrice of 5 is the daily cap the test name refers to, so the ticket button leads to
        // TipsUI instead of the offer.
        Login(r => r.AdvPrice = 5);
        Tap("GetTicketBtn");
        Assert.True(Shown("TipsUI"));
        Assert.False(Shown("TipsForTicketUI"));
    }

    [Fact]
    public void Review_pages_within_its_entries_and_marks_each_watched_answer()
    {
        PlayerPrefs.SetInt("FreeReview", 1);
        Login(r =>
        {
            r.State = 1;
            // Only plot 102 is marked over, so answer A has no watched mark and answer B has one.
            r.PlotChoice["102"] = new Dictionary<string, int> { { "over", 1 } };
        });
        Tap("Tab_1/Button");
        Tap("reviewBtn");
        Assert.False(Shown("WatchedA"));
        Assert.True(Shown("WatchedB"));
        Tap("RightBtn");
        // Paging stops at both ends: on page 2/2 the right button hides, and on 1/2 the left one
        // hides while the right returns.
        Assert.Equal("2/2", Text("ChapterIndx"));
        Assert.False(Shown("RightBtn"));
        Assert.True(Shown("A1") && !Shown("A2"));
        Tap("LeftBtn");
        Assert.Equal("1/2", Text("ChapterIndx"));
        Assert.False(Shown("LeftBtn"));
        Assert.True(Shown("RightBtn"));
    }

    /// <summary>
    /// Shared start for the love-test facts: a free-test preference, a plain login, then the two
    /// taps that open and start the test.
    /// </summary>
    void StartLoveTest()
    {
        PlayerPrefs.SetInt("FreeTest", 1);
        Login();
        Tap("LoveTestBtn");
        Tap("LoveTestUI/LoveTestFristPage/StartBtn");
    }

    [Fact]
    public void Love_test_wrong_answer_offers_a_revive_whose_ad_goes_on()
    {
        StartLoveTest();
        // A right answer advances to question 2 after 1.7 seconds. A wrong one brings up the
        // revive panel after 2.7 seconds, with the answer count at 2.
        JobTests.AnswerRight();
        Wait(1.7f);
        Assert.Equal("第2题", Text("Title1Txt"));
        JobTests.AnswerRight(false);
        Wait(2.7f);
        Assert.True(Shown("ReviveUI"));
        Assert.Equal(2, Global.Instance.LoveQuestionAnswer);
        // Watching the revive ad to its end returns to the same question instead of starting over.
        Tap("ReviveUI/ConfirmBtn");
        WatchAd();
        Assert.False(Shown("ReviveUI"));
        Assert.True(Shown("LoveQuestionUI"));
        Assert.Equal("第2题", Text("Title1Txt"));
    }

    [Fact]
    public void Love_test_time_out_and_a_declined_revive_end_on_the_result()
    {
        StartLoveTest();
        // Sixteen seconds without an answer runs the countdown to 0 and offers a revive. Leaving
        // that offer for five more seconds counts as a decline and ends on the result, whose text
        // is checked as expected.
        Wait(16);
        Assert.True(Shown("ReviveUI"));
        Assert.Equal("0", Text("CountTimeTxt"));
        Wait(5);
        Assert.False(Shown("LoveQuestionUI"));
        Assert.True(Shown("LoveResultUI"));
        Assert.Equal("超过了全国30%的人", Text("OverheadTxt"));
    }

    [Fact]
    public void Love_test_revive_ad_closed_early_ends_on_the_result()
    {
        StartLoveTest();
        Wait(16);
        // The ad reports an early close, so the revive is not granted and the test ends on the
        // result.
        LGSDK.AdWatchedToEnd = false;
        Tap("ReviveUI/ConfirmBtn");
        WatchAd();
        Assert.False(Shown("LoveQuestionUI"));
        Assert.True(Shown("LoveResultUI"));
    }

    [Fact]
    public void Love_test_reward_is_refused_past_the_daily_cap()
    {
        Login(r => r.AnswerPrice = 3);
        // Both counts are set to 3 and the panels are activated directly, so the result screen
        // opens already at the cap. No bonus appears and AnswerPrice does not pass MaxAnswer.
        Global.Instance.LoveQuestionAnswer = 3;
        Find<LoveTestUI>().gameObject.SetActive(true);
        Find<LoveResultUI>().gameObject.SetActive(true);
        Wait(0.5f);
        Assert.False(Shown("BonusUI"));
        Assert.Equal(3, Record.AnswerPrice);
        Assert.Equal(3, Record.MaxAnswer);
    }

    [Fact]
    public void Return_alone_is_offered_and_replays_the_short_movie_of_the_question()
    {
        Login();
        Tap("ChapterMain/ContinueBtn");
        Wait(5);
        // Choice B leads to a panel that offers only Return. Return sets PlotID to 9900 and plays
        // that plot's short movie, after which the question panel is back.
        Tap("QuestionBBtn");
        Wait(4);
        Assert.True(Shown("ChoiceUI/ReturnBtn"));
        Assert.False(Shown("ChoiceUI/NextBtn") || Shown("ChoiceUI/ContinueBtn"));
        Tap("ChoiceUI/ReturnBtn");
        Assert.Equal(9900, Global.Instance.PlotID);
        Assert.EndsWith("movie_app_sd/short_9900.mp4", Video.url);
        Wait(4);
        Assert.True(Shown("QuestionUI"));
    }

    [Fact]
    public void Next_on_a_choice_panel_without_chapter_main_still_opens_the_cut_scene()
    {
        Login();
        ChoiceUI choice = Find<ChoiceUI>();
        // With no ChapterMain linked and PlotID 9903 set before activation, Next must still hide
        // itself and open the cut scene.
        choice._ChapterMain = null;
        Global.Instance.PlotID = 9903;
        choice.gameObject.SetActive(true);
        Wait(0.1f);
        Tap("ChoiceUI/NextBtn");
        Assert.False(Shown("ChoiceUI/NextBtn"));
        Assert.True(Shown("ChapterCutSceneUI"));
    }

    [Fact]
    public void Replaying_an_earlier_chapter_keeps_its_plots_over_and_does_not_pass_the_current_one()
    {
        // Chapter 1 is replayed while the player is on chapter 2. The first run shows the pay
        // button, and choices must mark plots 1 and 103 over in both the record and the player
        // data while State stays 0. A second replay then shows the answer already chosen and no
        // pay button.
        PlayerPrefs.SetInt("FreeReplay", 1);
        LoginAt(2, 0);
        Tap("Tab_1/Button");
        Tap("ChapterMain/AgainBtn");
        Wait(7);
        Assert.True(Shown("PayAnswerBtn"));
        Tap("QuestionABtn");
        Wait(4);
        Assert.Equal(1, Field(Global.Instance.PlayerData.GetField("plotChoice").GetField("1"), "over"));
        Tap("ChoiceUI/ContinueBtn");
        Wait(4);
        Assert.True(Shown("ChoiceUI/NextBtn"));
        Assert.Equal(0, Record.State);
        Tap("ChoiceUI/NextBtn");
        Wait(0.5f);
        Assert.Equal(1, Record.PlotChoice["103"]["over"]);
        Assert.Equal(1, Field(Global.Instance.PlayerData.GetField("plotChoice").GetField("103"), "over"));
        Wait(6);
        Tap("Tab_1/Button");
        Tap("ChapterMain/AgainBtn");
        Wait(7);
        Assert.True(Shown("QuestionUI/ChoiceAState"));
        Assert.False(Shown("PayAnswerBtn"));
    }

    [Fact]
    public void Again_with_no_ad_fill_replays_the_chapter_and_moves_nothing_on()
    {
        // With no ad fill the replay still runs its title and movie_1, while Chapter 2 and Point 1
        // stay as they were.
        LGSDK.AdFill = false;
        LoginAt(2, 1, point: 1);
        Tap("Tab_1/Button");
        Tap("ChapterMain/AgainBtn");
        Tap("WatchBtn");
        Wait(27);
        Assert.False(Shown("UnlockUI"));
        Assert.True(Shown("ChapterTitleUI"));
        Assert.Equal(2, Record.Chapter);
        Assert.Equal(1, Record.Point);
        Wait(3);
        Assert.Equal("movie_1", Video.clip.name);
    }

    [Fact]
    public void The_last_chapters_play_from_start_to_the_cut_scene_with_no_error_logged()
    {
        // Console output is captured so that the check for a logged ERROR covers both chapters.
        // The finally block restores stdout even when an assert throws.
        TextWriter stdout = System.Console.Out;
        var log = new StringWriter();
        System.Console.SetOut(log);
        try
        {
            LoginAt(23, 1, point: 2);
            foreach (int chapter in new[] { 24, 25 })
            {
                Tap("ChapterMain/StartBtn");
                Wait(5);
                // The chapter number times 100 names the assets, so chapter 24 expects
                // movie_app_sd/movie_2400.mp4 and the end sprite questionbg_2400.
                Assert.EndsWith("movie_app_sd/movie_" + chapter * 100 + ".mp4", Video.url);
                Assert.Equal("questionbg_" + chapter * 100, Sprite("VideoUI/EndImg"));
                Tap("ChoiceUI/NextBtn");
                Assert.True(Shown("ChapterCutSceneUI"));
                Wait(6);
                Assert.False(Shown("ChapterCutSceneUI"));
                Assert.Equal(chapter, Record.Chapter);
                Assert.Equal(1, Record.State);
            }
        }
        finally
        {
            System.Console.SetOut(stdout);
        }
        Assert.DoesNotContain("ERROR", log.ToString());
    }

    [Fact]
    public void Recording_start_and_stop_are_guarded_and_an_sdk_failure_restores_the_buttons()
    {
        Login();
        AdMgr adMgr = Find<AdMgr>();
        // A stop with no recording under way must write no record file.
        adMgr.ScreenRecordStop();
        Wait(0.5f);
        Assert.Empty(Directory.GetFiles(Dir, "lg_screen_record_*"));
        // Another recording is under way, so the SDK refuses this START.
        adMgr.LightGameSDK.ScreenRecordOperate(new LGScreenRecordDTO { Operate = LGScreenRecordOperate.START }, new Recording());
        Tap("RecBtn");
        Tap("RecordBtn");
        Wait(0.5f);
        // After the refused start, the record button is shown again and no stop button is left
        // behind.
        Assert.True(Shown("AdMgr/RecBtn"));
        Assert.False(Shown("StopBtn"));
    }

    [Fact]
    public void Share_picks_every_movie_and_replaces_an_older_file()
    {
        Login();
        var picked = new HashSet<string>();
        for (int seed = 0; seed < 12; seed++)
        {
            // Each round starts with only a non-empty share_1.mp4 on disk. The freshly written
            // file is the single empty one, so it is found even when it replaces that older file.
            foreach (string old in Directory.GetFiles(Dir, "share_*.mp4"))
            {
                File.Delete(old);
            }
            File.WriteAllText(Path.Combine(Dir, "share_1.mp4"), "older bytes");
            Random.InitState(seed);
            Tap("RecBtn");
            Tap("RecButton");
            Wait(0.2f);
            string file = Directory.GetFiles(Dir, "share_*.mp4").Single(f => new FileInfo(f).Length == 0);
            picked.Add(Path.GetFileName(file));
        }
        // Across twelve seeds of Random, each of the three movies must be picked at least once.
        Assert.Equal(new[] { "share_1.mp4", "share_2.mp4", "share_3.mp4" }, picked.OrderBy(n => n));
    }

    /// <summary>
    /// Callbacks that do nothing. They only let the extra START occupy the recorder.
    /// </summary>
    class Recording : ILGScreenRecordCallback
    {
        public void OnFail(LGScreenRecordResult recordResult) { }
        public void OnSuc(LGScreenRecordResult recordResult) { }
        public void OnEditingProgress(int progress) { }
        public void AutoStopRecod(LGScreenRecordResult recordResult) { }
    }
}
