using System;
using System.IO;
using System.Linq;
using com.ss.union.game.sdk;
using FenvaDex.Union;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One short test a job, played through the example's scenes.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void Login_enters_under_the_sdk_id_and_opens_the_chapter_screen()
    {
        Assert.NotNull(ConfigTable.Instance.PlotDataTable);
        Assert.True(Guid.TryParse(Global.Instance.token, out _));
        Tap("MakersBtn");
        Assert.True(Shown("Makers"));
        Tap("BackBtn");
        Assert.False(Shown("Makers"));
        Tap("loginButton");
        Wait(1);
        Assert.True(Shown("ChapterMain"));
        Assert.Equal(1, Field(Global.Instance.PlayerData, "isNew"));
        Assert.NotNull(Record);
    }

    [Fact]
    public void Chapter_screen_shows_a_new_players_progress_buttons_and_tickets()
    {
        Login();
        Assert.Equal("0%", Text("ChapterMain/ProgressTxt"));
        Assert.True(Shown("Guide"));
        Assert.True(Shown("ChapterMain/ContinueBtn"));
        Assert.False(Shown("ChapterMain/StartBtn") || Shown("ChapterMain/AgainBtn"));
        Assert.True(Shown("Tab_1/Select"));
        Assert.False(Shown("Tab_1/TitleImg"));
        Assert.Equal(28, Find<ChapterMain>().ChapterTabList.content.childCount);
        Assert.Equal("10", Text("HeartTxt"));
        Assert.False(Shown("TimeToRecoverRoot"));
        Assert.Equal(3, Global.Instance.ShareVideoData.GetField("shareVideo").Count);

        Record.Ticket = 4;
        Wait(15);
        Assert.Equal("4", Text("HeartTxt"));
        Assert.Equal(0.4f, Obj("HeartProgress").GetComponent<Image>().fillAmount, 3);
        Assert.True(Shown("TimeToRecoverRoot"));
        Assert.EndsWith("后+1", Text("TimeToRecoverTxt"));
    }

    [Fact]
    public void A_tab_moves_the_carousel_and_a_tab_past_the_reachable_one_is_ignored()
    {
        LoginAt(3, 0);
        Assert.Equal(-195f, Find<ChapterMain>().ChapterTabList.content.localPosition.x);
        Tap("Tab_1/Button");
        Wait(1);
        Assert.Equal(1, Global.Instance.ChapterIndex);
        Assert.Equal(0f, Find<ChapterMain>().ChapterList.transform.localPosition.x);
        Assert.True(Shown("ChapterMain/AgainBtn"));
        Tap("Tab_5/Button");
        Wait(1);
        Assert.Equal(1, Global.Instance.ChapterIndex);
        Assert.True(Shown("Tab_1/Select"));
        Tap("Tab_3/Button");
        Wait(1);
        Assert.Equal(-1500f, Find<ChapterMain>().ChapterList.transform.localPosition.x);
        Assert.True(Shown("ChapterMain/ContinueBtn"));
    }

    [Fact]
    public void Continue_plays_the_new_players_plot_and_its_end_opens_the_question()
    {
        Login();
        Tap("ChapterMain/ContinueBtn");
        Assert.True(Shown("ChapterTitleUI"));
        Assert.Equal(0, Find<ChapterTitleUI>().TitleRoot.childCount);
        Wait(1.2f);
        Assert.True(Shown("VideoUI"));
        Assert.Equal(9900, Global.Instance.PlotID);
        Assert.Equal("https://cdn.videohost.example/propose/movie_app_sd/movie_9900.mp4", Video.url);
        Assert.True(Video.isPlaying);
        Wait(3.5f);
        Assert.True(Shown("QuestionUI"));
        Assert.False(Shown("VideoUI/SkipBtn"));
    }

    [Fact]
    public void Start_spends_a_point_to_unlock_the_next_chapter()
    {
        LoginAt(1, 1, point: 1);
        Assert.True(Shown("ChapterMain/StartBtn"));
        Tap("ChapterMain/StartBtn");
        Wait(0.5f);
        Assert.Equal(2, Record.Chapter);
        Assert.Equal(0, Record.Point);
        Assert.True(Shown("ChapterTitleUI"));
    }

    [Fact]
    public void Again_replays_after_one_ad_then_free()
    {
        LoginAt(2, 0);
        Tap("Tab_1/Button");
        Tap("ChapterMain/AgainBtn");
        Assert.True(Shown("UnlockUI"));
        Assert.Equal("tip_bg_18", Sprite("UnlockUI/UnlockImg"));
        Tap("WatchBtn");
        WatchAd();
        Assert.Equal(1, PlayerPrefs.GetInt("FreeReplay"));
        Assert.False(Shown("UnlockUI"));
        Assert.True(Shown("ChapterTitleUI"));
        Transform title = Find<ChapterTitleUI>().TitleRoot.GetChild(0);
        Assert.Equal("zz_1(Clone)", title.gameObject.name);
        Assert.True(title.GetChild(0).GetChild(2).gameObject.activeSelf);
        Wait(3);
        Assert.True(Shown("VideoUI"));
        Assert.Equal("movie_1", Video.clip.name);

        Find<ChapterMain>().HideVideo();
        Tap("ChapterMain/AgainBtn");
        Wait(0.5f);
        Assert.False(Shown("UnlockUI"));
        Assert.True(Shown("ChapterTitleUI"));
    }

    [Fact]
    public void Plot_question_shows_percentages_takes_a_pick_and_pays_for_the_answer()
    {
        Login();
        Tap("ChapterMain/ContinueBtn");
        Wait(5);
        Assert.Equal("70%的人选择", Text("ChoiceATipsTxt"));
        Assert.Equal("30%的人选择", Text("ChoiceBTipsTxt"));
        Assert.False(Shown("QuestionUI/ChoiceAState"));
        Tap("PayAnswerBtn");
        WatchAd();
        Assert.True(Shown("QuestionUI/ChoiceAState"));
        Assert.Equal("lovetest_bg_33", Sprite("QuestionUI/ChoiceAState"));
        Assert.Equal("lovetest_bg_32", Sprite("QuestionUI/AnswerBNode/ChoiceBState"));
        Assert.False(Shown("PayAnswerBtn"));
        Tap("QuestionABtn");
        Wait(0.5f);
        Assert.Equal(1, Record.PlotChoice["9900"]["0"]);
        Assert.Equal(9901, Global.Instance.PlotID);
        Assert.EndsWith("movie_9901.mp4", Video.url);
    }

    [Fact]
    public void Choice_panel_continues_and_next_passes_the_chapter_into_the_cut_scene()
    {
        Login();
        Tap("ChapterMain/ContinueBtn");
        Wait(5);
        Tap("QuestionABtn");
        Wait(4);
        Assert.True(Shown("ChoiceUI/ContinueBtn"));
        Tap("ChoiceUI/ContinueBtn");
        Assert.Equal(9903, Global.Instance.PlotID);
        Wait(4);
        Assert.True(Shown("ChoiceUI/NextBtn"));
        Assert.Equal(1, Record.State);
        Tap("ChoiceUI/NextBtn");
        Wait(0.5f);
        Assert.Equal(1, Record.PlotChoice["3"]["over"]);
        Assert.False(Shown("VideoUI"));
        Assert.True(Shown("ChapterCutSceneUI"));
    }

    [Fact]
    public void Cut_scene_walks_to_the_next_tile_flies_hearts_and_closes()
    {
        LoginAt(2, 0);
        ChapterCutSceneUI cut = Find<ChapterCutSceneUI>();
        cut.gameObject.SetActive(true);
        Assert.Equal(25, cut.ContentRoot.transform.childCount);
        Assert.Equal("map_2_unlock", Sprite("ContentRoot/Chapter1"));
        Assert.Equal("map_3_lock", Sprite("ContentRoot/Chapter2"));
        Assert.Equal("4%", cut.ProgressTxt.text);
        Vector3 female = cut.FemaleImg.transform.position;
        Wait(1.2f);
        Assert.Equal(female, cut.MaleImg.transform.position);
        Wait(0.5f);
        Assert.Equal(5, cut.ParticleRoot.transform.childCount);
        Wait(2);
        Assert.Equal("8%", cut.ProgressTxt.text);
        Assert.Equal(0.08f, cut.ProgressImg.fillAmount, 3);
        Wait(3);
        Assert.False(cut.gameObject.activeSelf);
    }

    [Fact]
    public void HD_unlocks_after_one_ad_and_the_stream_follows_it()
    {
        LoginAt(2, 0);
        Tap("HDBtn");
        Assert.Equal("tip_bg_21", Sprite("UnlockUI/UnlockImg"));
        LGSDK.AdWatchedToEnd = false;
        Tap("WatchBtn");
        WatchAd();
        Assert.Equal(0, PlayerPrefs.GetInt("FreeHD"));
        Assert.True(Shown("UnlockUI"));
        LGSDK.AdWatchedToEnd = true;
        Tap("WatchBtn");
        WatchAd();
        Assert.Equal(1, PlayerPrefs.GetInt("CurHD"));
        Assert.Equal("list_bg_44_on", Sprite("HDBtn"));
        Tap("ChapterMain/ContinueBtn");
        Wait(1.5f);
        Assert.Equal("https://cdn.videohost.example/propose/movie_app_hd/movie_200.mp4", Video.url);
        Find<ChapterMain>().HideVideo();
        Tap("SDBtn");
        Assert.Equal(0, PlayerPrefs.GetInt("CurHD"));
        Tap("HDBtn");
        Assert.Equal(1, PlayerPrefs.GetInt("CurHD"));
        Assert.False(Shown("UnlockUI"));
    }

    [Fact]
    public void Review_pages_and_replays_an_answer_in_review_mode()
    {
        LoginAt(1, 1);
        Tap("Tab_1/Button");
        Tap("reviewBtn");
        Assert.Equal("tip_bg_20", Sprite("UnlockUI/UnlockImg"));
        Tap("WatchBtn");
        WatchAd();
        Assert.True(Shown("ReviewUI"));
        Assert.Equal("1/2", Text("ChapterIndx"));
        Assert.False(Shown("ReviewUI/LeftBtn"));
        Tap("ReviewUI/A1/ChoiceABtn");
        Wait(0.5f);
        Assert.True(Global.Instance.IsReviewVideo);
        Assert.Equal(101, Global.Instance.PlotID);
        Assert.True(Shown("WatchedA"));
        Assert.False(Shown("WatchedB"));
        Wait(4);
        Assert.False(Shown("VideoUI"));
        Assert.False(Shown("ChoiceUI"));
        Assert.False(Global.Instance.IsReviewVideo);
    }

    [Fact]
    public void Love_test_quiz_reports_the_score_and_claims_the_reward()
    {
        Login();
        Tap("LoveTestBtn");
        Assert.Equal("tip_bg_17", Sprite("UnlockUI/UnlockImg"));
        Tap("WatchBtn");
        WatchAd();
        Assert.Equal("3", Text("TestCountTxt"));
        Assert.True(Shown("unTestImg"));
        Tap("LoveTestUI/LoveTestFristPage/StartBtn");
        for (int i = 1; i <= 5; i++)
        {
            Assert.Equal("第" + i + "题", Text("Title1Txt"));
            AnswerRight();
            Wait(1.7f);
        }
        Assert.True(Shown("LoveResultUI"));
        Assert.Equal("超过了全国90%的人", Text("OverheadTxt"));
        Assert.Equal("lovetest_pic_4", Sprite("LoveResultUI/ResultImg"));
        Assert.Equal(5, Record.MaxAnswer);
        Assert.Equal(1, Record.AnswerPrice);
        Assert.True(Shown("BonusUI"));
        Assert.Equal("5", Text("RewardCount"));
        Tap("BonusUI/ConfirmBtn");
        Tap("LoveResultUI/BackBtn");
        Assert.Equal("2", Text("TestCountTxt"));
        Assert.True(Shown("scoreGrp"));
    }

    /// <summary>Taps the button that shows the current question's true answer.</summary>
    internal static void AnswerRight(bool right = true)
    {
        JSONObject questions = ConfigTable.Instance.LoveQuestionDataTable;
        bool firstIsTrue = questions.list.Any(q => q.GetField("trueanswer").ToString() == Text("Answer1Txt"));
        Tap(firstIsTrue == right ? "Answer1Btn" : "Answer2Btn");
    }

    [Fact]
    public void Skip_asks_for_one_ad_then_skips_free_and_a_refusal_resumes()
    {
        Login();
        Tap("ChapterMain/ContinueBtn");
        Wait(1.5f);
        Tap("SkipBtn");
        Assert.False(Video.isPlaying);
        Assert.Equal("tip_bg_19", Sprite("UnlockUI/UnlockImg"));
        Tap("RefuseBtn");
        Assert.True(Video.isPlaying);
        Tap("SkipBtn");
        Tap("WatchBtn");
        WatchAd();
        Assert.Equal(1, PlayerPrefs.GetInt("FreeSkip"));
        Assert.True(Shown("QuestionUI"));
        Tap("QuestionBBtn");
        Wait(1);
        Tap("SkipBtn");
        Assert.False(Shown("UnlockUI"));
        Assert.True(Shown("ChoiceUI/ReturnBtn"));
    }

    [Fact]
    public void Tickets_offer_an_ad_that_pays_a_bonus()
    {
        Login();
        Tap("GetTicketBtn");
        Assert.Equal("今日剩余5次", Text("TimeLeft"));
        Tap("TipsForTicketUI/ConfirmBtn");
        WatchAd();
        Assert.Equal(1, Record.AdvPrice);
        Assert.Equal(15, Record.Ticket);
        Assert.True(Shown("BonusUI"));
        Assert.Equal("5", Text("RewardCount"));
        Assert.Equal("15", Text("HeartTxt"));
    }

    [Fact]
    public void A_downloaded_share_movie_and_a_screen_recording_are_shared()
    {
        Login();
        Tap("RecBtn");
        Assert.True(Shown("RecStartWnd"));
        Tap("RecButton");
        Wait(0.5f);
        Assert.Single(Directory.GetFiles(Dir, "share_*.mp4"));
        Assert.False(Shown("RecWnd"));
        Assert.True(Shown("DYShareSucWnd"));
        Assert.Equal(1, Record.Point);
        Assert.Equal(1, Record.Pointed);
        Tap("DYShareSucBtn");

        Tap("RecBtn");
        Tap("RecordBtn");
        Assert.True(Shown("StopBtn"));
        Assert.False(Shown("AdMgr/RecBtn"));
        Tap("StopBtn");
        Wait(0.5f);
        Assert.Single(Directory.GetFiles(Dir, "lg_screen_record_*.mp4"));
        Assert.True(Shown("AdMgr/RecBtn"));
        Assert.Equal(1, Record.Point);
    }

    [Fact]
    public void Full_screen_ad_is_loaded_shown_and_reloaded_after_close()
    {
        Login();
        AdMgr adMgr = Find<AdMgr>();
        var loaded = typeof(AdMgr).GetField("lgFullScreenVideoAd", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        Assert.NotNull(loaded.GetValue(adMgr));
        adMgr.ShowFullScreenVideoAd();
        Assert.Null(loaded.GetValue(adMgr));
        Wait(4);
        Assert.NotNull(loaded.GetValue(adMgr));
    }

    [Fact]
    public void Screen_fit_matches_width_and_scales_the_layer_on_a_narrow_screen()
    {
        Game.Start(Dir, width: 1080, height: 2340);
        Assert.Equal(0f, Find<CanvasScaler>().matchWidthOrHeight);
        Assert.Equal(1.218f, Obj("LoginUI").transform.localScale.x, 3);
        Game.Start(Dir, width: 1080, height: 1920);
        Assert.Equal(1f, Find<CanvasScaler>().matchWidthOrHeight);
        Assert.Equal(1f, Obj("LoginUI").transform.localScale.x);
    }

    [Fact]
    public void Sdk_wrapper_checks_recording_shares_an_edited_video_and_shows_the_float_window()
    {
        LGScreenRecordResult supported = LightGameSDK.CheckSupScreenReocrd();
        Assert.Equal(0, supported.Errno);
        Assert.NotNull(supported.ErrMsg);
        var sdk = new LightGameSDK();
        var callback = new EditorShare();
        sdk.AIEditorVideoShare(new LGAIVideoEditorShareDTO(), callback);
        Wait(0.1f);
        Assert.Equal(0, callback.Result.Errno);
        Assert.True(File.Exists(callback.Result.AiEditedVideoPath));
        sdk.ShowFloatWindow(0, 0, "main");
        Assert.True(LGSDK.FloatWindowShown);
        sdk.DestoryFloatWindow("main");
        Assert.False(LGSDK.FloatWindowShown);
    }

    class EditorShare : ILGAIVideoEditorShareCallback
    {
        public LGAIVideoEditorShareResult Result;
        public void OnFail(LGAIVideoEditorShareResult shareResult) { }
        public void OnSuc(LGAIVideoEditorShareResult shareResult) { Result = shareResult; }
        public void OnEditingProgress(int progress) { }
    }
}
