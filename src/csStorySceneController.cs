/*
 * Runs a story scene: on start it sets audio volumes from a saved option, reads the saved story
 * number, and loads every row for that chapter from the "story_ment_table" XML. The first matching
 * row sets the act title, background, right-hand portrait and speaker name, and each matching row
 * adds one localized line and its side. Listener reacts to tags: the "ComicBook_N" tags step
 * through comic panels, the first "BlackCover" tag starts the dialogue and later ones write
 * next-map progress, and "MoveMap" loads the battle scene. Dialogue runs as an Invoke loop between
 * MentSetting and ShowMent, typing one character every 0.05 s and pausing one second between
 * lines, and triggers the black cover "Off" when lines run out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Text;

public class csStorySceneController : csEventReceiver 
{
    /// <summary>
    /// Comic panels addressed by index 0 to 4 from the ComicBook tags in Listener, so the list
    /// needs at least five entries.
    /// </summary>
    public List<GameObject> mComicBookObj = new List<GameObject>();
    /// <summary>
    /// Animators given "Show" by ComicBook_2, _4 and _6, using indices 0 to 2.
    /// </summary>
    public List<Animator> mComicBookAnim = new List<Animator>();
    public csMessagePopup mMessagePopup;
    /// <summary>
    /// Triggered "On" after the last comic panel, or straight from Start when the tutorial flag is
    /// "Y", and "Off" once every line has been shown.
    /// </summary>
    public Animator mBlackCoverAnim;

    /// <summary>
    /// Filled from the chapter's fifth column, either the "king" sprite or a "sprite:sheet" pair.
    /// </summary>
    public SpriteRenderer mRightSprite;

    public UILabel mActNameLabel;
    public UILabel mCharacterNameLabel;

    public Animator mTalkBoxAnim_Left;
    public Animator mTalkBoxAnim_Right;

    public GameObject mArrowLeftObj;
    public GameObject mArrowRightObj;

    public UISprite mLeftTalkBox;
    public UISprite mRightTalkBox;

    public UILabel mLeftTalkLabel;
    public UILabel mRightTalkLabel;

    public GameObject mLoadingObj;

    /// <summary>
    /// Localized lines of the current chapter in table order; parallel to mTalkType, so entry i of
    /// both lists describes the same line.
    /// </summary>
    private List<string> mMentContainer = new List<string>();
    /// <summary>
    /// Side of each line: "Right" uses the right talk box, any other value the left one.
    /// </summary>
    private List<string> mTalkType = new List<string>();

    /// <summary>
    /// Index of the line being shown; ShowMent advances it when a line finishes typing.
    /// </summary>
    private int mMentListIndex = 0;
    private int mMentIndex = 0;

    /// <summary>
    /// Line currently being typed; MentSetting only starts a new line while this is empty.
    /// </summary>
    private string mTempMent = string.Empty;
    /// <summary>
    /// Side of the previous line, compared with the next line's side to decide whether the boxes
    /// swap.
    /// </summary>
    private string mCurrentDirection = string.Empty;

    /// <summary>
    /// Set by the first matching table row so the header fields come from that row alone.
    /// </summary>
    private bool mSetting = false;

    /// <summary>
    /// Makes the MoveMap tag start the scene load only once.
    /// </summary>
    private bool mIsLoad = false;
    /// <summary>
    /// True until the first BlackCover tag, which starts the dialogue; later BlackCover tags take
    /// the progress branch instead.
    /// </summary>
    private bool mIsPlay = true;

    private string mLanguage = string.Empty;

	//======================================================================================

	void Start()
    {
        // An empty option means it was never saved; it counts as on and is then stored as "Y".
        string mAudioOption = csPlayerSecure.GetInstance().GetString("BGM_AudioOption");
        if (mAudioOption == "Y" ||
            mAudioOption == string.Empty)
        {
            AudioController.SetCategoryVolume("BGM", 1f);
            AudioController.SetCategoryVolume("Sound", 1f);
        }
        else
        {
            AudioController.SetCategoryVolume("BGM", 0f);
            AudioController.SetCategoryVolume("Sound", 0f);
        }
        if (mAudioOption == string.Empty)
            csPlayerSecure.GetInstance().SetString("BGM_AudioOption", "Y");
        csBGMManager.PlayBGM("BGM_Morning_Walk");



        // Stored as "Number_<n>"; the prefix is removed and an empty value falls back to chapter
        // 1, and int.Parse throws if anything non-numeric remains.
        string mStoryScene = csPlayerSecure.GetInstance().GetString("StorySceneNumber");
        mStoryScene = mStoryScene.Replace("Number_", string.Empty);

        if(mStoryScene == string.Empty)
            mStoryScene = "1";

        int mCurrentStory = int.Parse(mStoryScene);


        string mResouce = "story_ment_table";
        XmlDocument xd = csXMLParserManager.GetInstance().GetXmlDocumentFileName(mResouce);
        XmlNode root = xd.DocumentElement;
        if (root.HasChildNodes)
        {
            mLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
            if (mLanguage == string.Empty)
                mLanguage = "kr";

            XmlNodeList childs = root.ChildNodes;

            // Each row's first child holds its chapter number; the loop breaks at the first row
            // with a higher chapter, so rows of the current chapter placed after such a row are
            // never read.
            for (int i = 0; i < childs.Count; i++)
            {
                XmlNode node = childs[i];

                string value = string.Empty;

                value = node.ChildNodes[0].InnerXml;

                int mChapter = int.Parse(value);
                if (mChapter == mCurrentStory)
                {
                    if (!mSetting)
                    {
                        mSetting = true;
                        if (mLanguage == "kr")
                            mActNameLabel.text = node.ChildNodes[1].InnerXml;
                        else
                            mActNameLabel.text = node.ChildNodes[2].InnerXml;

                        //배경
                        GameObject mBg = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("bg/" + node.ChildNodes[3].InnerXml, string.Empty);
                        // Places the background slightly below the origin.
                        mBg.transform.position = new Vector3(0, -0.3f, 0);


                        // The fifth column is either "king", looked up in the HeroSprite_04 sheet,
                        // or "sprite:sheet", where the part after the colon names the sheet and
                        // the part before it the sprite; if no sprite matches, the portrait is set
                        // to null.
                        if (node.ChildNodes[4].InnerXml == "king")
                        {
                            Sprite[] mSelectSprite = Resources.LoadAll<Sprite>("images/PackingImage/HeroSprite_04");
                            Sprite pSprite = null;

                            for (int j = 0; j < mSelectSprite.Length; j++)
                            {
                                if (mSelectSprite[j].name == "king")
                                {
                                    pSprite = mSelectSprite[j];
                                    break;
                                }

                            }
                            mRightSprite.sprite = pSprite;
                        }
                        else
                        {
                            string[] mSpriteInfo = node.ChildNodes[4].InnerXml.Split(':');
                            Sprite[] mSelectSprite = Resources.LoadAll<Sprite>("images/PackingImage/" + mSpriteInfo[1]);
                            Sprite pSprite = null;

                            for (int j = 0; j < mSelectSprite.Length; j++)
                            {
                                if (mSelectSprite[j].name == mSpriteInfo[0])
                                {
                                    pSprite = mSelectSprite[j];
                                    break;
                                }

                            }
                            mRightSprite.sprite = pSprite;
                        }

                        if (mLanguage == "kr")
                            mCharacterNameLabel.text = node.ChildNodes[5].InnerXml;
                        else
                            mCharacterNameLabel.text = node.ChildNodes[6].InnerXml;
                    }

                    //이걸로 좌측,우측을 구분
                    mTalkType.Add(node.ChildNodes[7].InnerXml);

                    // Text columns run from 11 for "kr" to 19 for "de"; an unrecognized code keeps
                    // 11, the same column as "kr".
                    int mIndex = 11; //정수로 말투 대입

                    if (mLanguage == "kr")
                        mIndex = 11;
                    else if (mLanguage == "en")
                        mIndex = 12;
                    else if (mLanguage == "jp")
                        mIndex = 13;
                    else if (mLanguage == "ch")
                        mIndex = 14;
                    else if (mLanguage == "tw")
                        mIndex = 15;
                    else if (mLanguage == "fr")
                        mIndex = 16;
                    else if (mLanguage == "ru")
                        mIndex = 17;
                    else if (mLanguage == "es")
                        mIndex = 18;
                    else if (mLanguage == "de")
                        mIndex = 19;

                    string mMent = node.ChildNodes[mIndex].InnerXml;
                    // The table stores line breaks as a backslash followed by n; real newlines are
                    // needed because MentSetting splits on them to size the box and ShowMent types
                    // them.
                    mMent = mMent.Replace(@"\n", "\n");
                    mMentContainer.Add(mMent);
                }
                else if (mChapter > mCurrentStory)
                    break;
            }
        }
        // Cleared before the dialogue, because ShowMent only appends characters to these labels.
        mLeftTalkLabel.text = string.Empty;
        mRightTalkLabel.text = string.Empty;

        // With the tutorial flag set to "Y", the comic is skipped and the black cover starts at
        // once; otherwise the first panel is shown and the ComicBook tags carry the sequence on.
        string mTutorialState = csPlayerSecure.GetInstance().GetString("TutorialSate"); // 튜토리얼 진짜 스타트
        if (mTutorialState != "Y")
            mComicBookObj[0].SetActive(true); 
        else
            mBlackCoverAnim.SetTrigger("On");
	}

    /// <summary>
    /// Dispatches on the tag alone; _info and _transform are not read here.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "MoveMap")
        {
            if (!mIsLoad)
            {
                mIsLoad = true;
                StartCoroutine("LoadBattleScene");
            }
        }
        else if (_tag == "BlackCover")
        {
            if(mIsPlay)
            {
                mIsPlay = false;
                MentSetting();
            }
            else
            {
                // Example: StorySceneNumber "Number_4" and MapNumber "Number_3" save AgoMapNumber
                // "Number_2", MapState_2 "Wait", MapState_3 "Battle", MapNumber "Number_4" and
                // StageNumber "Number_1"; for story "1" only the loading object is shown.
                mLoadingObj.SetActive(true);

                string mNextStory = csPlayerSecure.GetInstance().GetString("StorySceneNumber");
                mNextStory = mNextStory.Replace("Number_", string.Empty);

                if (mNextStory != "1")
                {
                    int _nextStage = int.Parse(mNextStory);
                    _nextStage--;

                    string mCurrentMap = csPlayerSecure.GetInstance().GetString("MapNumber");
                    mCurrentMap = mCurrentMap.Replace("Number_", string.Empty);
                    int _currentMap = int.Parse(mCurrentMap);
                    _currentMap--;

                    csPlayerSecure.GetInstance().SetString("AgoMapNumber", "Number_" + _currentMap.ToString());

                    csPlayerSecure.GetInstance().SetString("MapState_" + _currentMap.ToString(), "Wait");

                    csPlayerSecure.GetInstance().SetString("MapState_" + _nextStage.ToString(), "Battle");

                    csPlayerSecure.GetInstance().SetString("MapNumber", "Number_" + mNextStory);
                    csPlayerSecure.GetInstance().SetString("StageNumber", "Number_1"); 
                }

            }
        }
        else if (_tag == "ComicBook_1")
        {
            // Odd ComicBook tags swap to the next panel and even ones trigger that panel's
            // animator, until ComicBook_8 hides the last panel and starts the black cover.
            mComicBookObj[0].SetActive(false);
            mComicBookObj[1].SetActive(true);
        }
        else if (_tag == "ComicBook_2")
        {
            mComicBookAnim[0].SetTrigger("Show");
        }
        else if (_tag == "ComicBook_3")
        {
            mComicBookObj[1].SetActive(false);
            mComicBookObj[2].SetActive(true);
        }
        else if (_tag == "ComicBook_4")
        {
            mComicBookAnim[1].SetTrigger("Show");
        }
        else if (_tag == "ComicBook_5")
        {
            mComicBookObj[2].SetActive(false);
            mComicBookObj[3].SetActive(true);
        }
        else if (_tag == "ComicBook_6")
        {
            mComicBookAnim[2].SetTrigger("Show");
        }
        else if (_tag == "ComicBook_7")
        {
            mComicBookObj[3].SetActive(false);
            mComicBookObj[4].SetActive(true);
        }
        else if (_tag == "ComicBook_8")
        {
            mComicBookObj[4].SetActive(false);
            mBlackCoverAnim.SetTrigger("On");
        }
    }

    /// <summary>
    /// Acts only when no line is typing. For lines after the first, if the side changed, the
    /// incoming box's label is cleared, the arrows flip, and the incoming box is shown while the
    /// outgoing one is hidden; if the side is the same, that box is cleared and shown again. The
    /// first line only activates its box.
    /// </summary>
    void MentSetting()
    {
        if (mTempMent == string.Empty)
        {
            if (mMentListIndex < mMentContainer.Count)
            {
                if (mMentListIndex != 0)
                {
                    //말투가 변국할때
                    if (mCurrentDirection != mTalkType[mMentListIndex])
                    {
                        //근데 우측에서 왔을 시
                        if (mCurrentDirection == "Right")
                        {
                            mLeftTalkLabel.text = string.Empty;
                            mArrowRightObj.SetActive(false);
                            mArrowLeftObj.SetActive(true);
                            if (!mTalkBoxAnim_Left.gameObject.activeSelf)
                                mTalkBoxAnim_Left.gameObject.SetActive(true);

                            mTalkBoxAnim_Right.SetTrigger("Hide");
                            mTalkBoxAnim_Left.SetTrigger("Show");
                        }
                        else
                        {
                            mRightTalkLabel.text = string.Empty;
                            mArrowRightObj.SetActive(true);
                            mArrowLeftObj.SetActive(false);
                            if (!mTalkBoxAnim_Right.gameObject.activeSelf)
                                mTalkBoxAnim_Right.gameObject.SetActive(true);

                            mTalkBoxAnim_Right.SetTrigger("Show");
                            mTalkBoxAnim_Left.SetTrigger("Hide");
                        }
                    }
                    else
                    {
                        if (mCurrentDirection == "Right")
                        {
                            mRightTalkLabel.text = string.Empty;
                            mArrowRightObj.SetActive(true);
                            mArrowLeftObj.SetActive(false);
                            if (!mTalkBoxAnim_Right.gameObject.activeSelf)
                                mTalkBoxAnim_Right.gameObject.SetActive(true);

                            mTalkBoxAnim_Right.SetTrigger("Show");
                        }
                        else
                        {
                            mLeftTalkLabel.text = string.Empty;
                            mArrowRightObj.SetActive(false);
                            mArrowLeftObj.SetActive(true);
                            if (!mTalkBoxAnim_Left.gameObject.activeSelf)
                                mTalkBoxAnim_Left.gameObject.SetActive(true);

                            mTalkBoxAnim_Left.SetTrigger("Show");
                        }
                    }
                }
                else
                {
                    if (mTalkType[mMentListIndex] == "Right")
                    {
                        mTalkBoxAnim_Right.gameObject.SetActive(true);
                    }
                    else
                    {
                        mTalkBoxAnim_Left.gameObject.SetActive(true);
                    }
                }

                mTempMent = mMentContainer[mMentListIndex];
                mCurrentDirection = mTalkType[mMentListIndex];

                //말풍선 줄간지 정해준다.
                string[] mMentLineCheker = mTempMent.Split('\n');
                int mEmptyCount = 0;
                int mMaxLine = 0;
                if (mMentLineCheker.Length > 1)
                {
                    int temp = 0;
                    for (int i = 0; i < mMentLineCheker.Length - 1; i++)
                    {
                        if (mMentLineCheker[temp].Length > mMentLineCheker[i + 1].Length)
                        {
                            mMaxLine = mMentLineCheker[temp].Length;
                            mEmptyCount = mMentLineCheker[temp].Split(' ').Length;
                        }
                        else
                        {
                            temp = i + 1;
                            mMaxLine = mMentLineCheker[i + 1].Length;
                            mEmptyCount = mMentLineCheker[i + 1].Split(' ').Length;
                        }
                    }
                }
                else
                {
                    mMaxLine = mMentLineCheker[0].Length;
                    mEmptyCount = mMentLineCheker[0].Split(' ').Length;
                }
                // Example: one English line of 18 characters and 3 words gives 18 - 1 = 17, minus
                // 3 / 2 = 1 gives 16, halved for "en" to 8; the step is then 30 and the width 65 +
                // 7 * 30 = 275, with height 50.
                mMaxLine--;
                mEmptyCount = mEmptyCount / 2;

                mMaxLine = mMaxLine - mEmptyCount;
                if (mLanguage == "en")
                    mMaxLine = mMaxLine / 2;
                
                int mWidth = 65;
                int mHeight = 50;
                int mPlus = 25;
                if (mLanguage == "en")
                    mPlus = 30;

                // Above 12 the step goes back to 25, even for English, so long lines grow the box
                // more slowly.
                if (mMaxLine > 12)
                    mPlus = 25;

                mWidth = mWidth + ((mMaxLine - 1) * mPlus);

                // One line keeps height 50, two lines give 85 and three give 120; four or more
                // lines also keep 50.
                if (mMentLineCheker.Length == 2)
                    mHeight = 85;
                else if (mMentLineCheker.Length == 3)
                    mHeight = 120;

                if (mCurrentDirection == "Right")
                {
                    mRightTalkBox.width = mWidth;
                    mRightTalkBox.height = mHeight;
                }
                else
                {
                    mLeftTalkBox.width = mWidth;
                    mLeftTalkBox.height = mHeight;
                }

                // Typing starts at character 0 because ShowMent reset mMentIndex when the previous
                // line finished.
                ShowMent();
            }
            else
            {
                Debug.Log("끄읏");
                // No lines remain, so the cover is turned off and the Invoke loop ends here.
                mBlackCoverAnim.SetTrigger("Off");
                return;
            }
        }
    }

    IEnumerator LoadBattleScene()
    {
        // Uses Unity's legacy asynchronous level load and yields once per frame until the load
        // reports done.
        AsyncOperation async = Application.LoadLevelAsync("SceneBattle");
        while (!async.isDone)
        {
            yield return true;
        }
    }

    void ShowMent()
    {
        //텍스트 나오는 소리
        csBGMManager.PlayEffect("Sound_0_16_text");

        // Plays the text sound, appends one character to the label on the current side, and calls
        // itself again after 0.05 s until the line ends; a 20-character line therefore takes about
        // one second before the one-second pause and the next MentSetting.
        char _letter = mTempMent[mMentIndex];
        if (mCurrentDirection == "Right")
            mRightTalkLabel.text += _letter;
        else
            mLeftTalkLabel.text += _letter;
        mMentIndex++;

        if (mTempMent.Length > mMentIndex)
        {
            Invoke("ShowMent", 0.05f);
        }
        else
        {
            // Emptying mTempMent is what lets the scheduled MentSetting start the next line.
            mMentIndex = 0;
            mTempMent = string.Empty;
            mMentListIndex++;

            Invoke("MentSetting", 1f);
        }
    }

    public void ShowMessagePopup(string _msg, csEventReceiver _listener, string _tag, string _buttonMsg)
    {
        // Stops the typing loop before the popup; mTempMent and mMentIndex are left as they were.
        if (IsInvoking("ShowMent"))
            CancelInvoke("ShowMent");

        if (IsInvoking("MentSetting"))
            CancelInvoke("MentSetting");

        mMessagePopup.ShowMessage(_msg, _listener, _tag, _buttonMsg);
    }
}
