/*
 * Holds every JSON config table in a shared singleton and maps a question score to its reward row.
 * InitTable must run before any table is read; it loads each text asset from Resources/config and
 * parses it. Other classes then look rows up by key, such as ChoiceUI reading PlotDataTable by
 * plot ID. Score2Item scans LoveQuestionScoreDataTable in list order and returns the first row
 * whose score matches.
 */
using UnityEngine;

public class ConfigTable : Singleton<ConfigTable> {

    public JSONObject BaseDataTable;
    public JSONObject ChapterDataTable;
    public JSONObject ChapterListDataTable;
    public JSONObject LoveQuestionDataTable;
    public JSONObject LoveQuestionRewardDataTable;
    public JSONObject LoveQuestionScoreDataTable;
    public JSONObject MainpageDataTable;
    public JSONObject PanelDataTable;
    public JSONObject PlotDataTable;
    public JSONObject ProgressDataTable;

    public JSONObject RankDataTable;
    public JSONObject ReviewDataTable;
    public JSONObject SoundDataTable;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Only the love-question reward file is optional and may leave its table null. Every other
    /// load reads the asset's text directly, so a missing file throws and the tables after it stay
    /// unloaded.
    /// </summary>
    public void InitTable()
    {
        TextAsset resObj = Resources.Load<TextAsset>("config/basedata_n6");
        string contents = resObj.text;
        BaseDataTable = new JSONObject(contents);

        resObj = Resources.Load<TextAsset>("config/chapter_n6");
        contents = resObj.text;
        ChapterDataTable = new JSONObject(contents);

        resObj = Resources.Load<TextAsset>("config/list_n6");
        contents = resObj.text;
        ChapterListDataTable = new JSONObject(contents);

        resObj = Resources.Load<TextAsset>("config/lovequestion_n6");
        contents = resObj.text;
        LoveQuestionDataTable = new JSONObject(contents);
        
        resObj = Resources.Load<TextAsset>("config/lovequestion_reward_n6");
        if (resObj)
        {
            contents = resObj.text;
            LoveQuestionRewardDataTable = new JSONObject(contents);
        }

        resObj = Resources.Load<TextAsset>("config/lovequestionscore_n6");
        contents = resObj.text;
        LoveQuestionScoreDataTable = new JSONObject(contents);

        resObj = Resources.Load<TextAsset>("config/mainpage_n6");
        contents = resObj.text;
        MainpageDataTable = new JSONObject(contents);

        resObj = Resources.Load<TextAsset>("config/panel_n6");
        contents = resObj.text;
        PanelDataTable = new JSONObject(contents);

        resObj = Resources.Load<TextAsset>("config/plot_douyin_n6");
        contents = resObj.text;
        PlotDataTable = new JSONObject(contents);

        resObj = Resources.Load<TextAsset>("config/progress_n6");
        contents = resObj.text;
        ProgressDataTable = new JSONObject(contents);

        resObj = Resources.Load<TextAsset>("config/rank_n6");
        contents = resObj.text;
        RankDataTable = new JSONObject(contents);

        resObj = Resources.Load<TextAsset>("config/review_douyin_n6");
        contents = resObj.text;
        ReviewDataTable = new JSONObject(contents);

        resObj = Resources.Load<TextAsset>("config/sound");
        contents = resObj.text;
        SoundDataTable = new JSONObject(contents);

    }

    void GetChapterData(int Chapter)
    {

    }

    /// <summary>
    /// A row's "score" is either a single number that must equal Score, or a two-element array read
    /// as an inclusive range: with [60, 80], a Score of 60, 75 or 80 matches. Rows of any other
    /// shape are skipped, and the first match in list order wins.
    /// </summary>
    public JSONObject Score2Item(int Score)
    {
        for (int i = 0; i < LoveQuestionScoreDataTable.Count; i++)
        {
            JSONObject jsonObj = LoveQuestionScoreDataTable.list[i].GetField("score");
            if (jsonObj.IsNumber && int.Parse(jsonObj.ToString()) == Score)
            {
                return LoveQuestionScoreDataTable.list[i];
            }
            else if (jsonObj.IsArray && jsonObj.list.Count == 2)
            {
                if (Score >= int.Parse(jsonObj.list[0].ToString()) && Score <= int.Parse(jsonObj.list[1].ToString()))
                {
                    return LoveQuestionScoreDataTable.list[i];
                }
            }
        }
        // When nothing matches, the row keyed "1" is returned as the default.
        return LoveQuestionScoreDataTable.GetField("1");
    }



}
