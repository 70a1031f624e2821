/*
 * Drives a tutorial made of stages "Tutorial_1" to "Tutorial_8", each a list of localized lines
 * that Awake loads from the "Tutoment" XML. MentSetting types the current stage's next line
 * through ShowMent, and ButtonActionEnter either completes the line at once or moves to the next
 * one. When a stage runs out of lines, MentSetting performs that stage's action, such as spawning
 * a panel, triggering a guide animation, granting gems or moving the guide arrow, and advances
 * mCurrentIndex. Listener reacts to animation and UI tags by resuming lines or pointing the arrow.
 * After stage 8 it saves the tutorial flag, starts the dove timer and enemy creation, and destroys
 * its own object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class csTutorialController : csEventReceiver 
{
    public csMainGameController mMainController;
    public csHeroBuyController mHeroBuyController;

    public UILabel mMentLabel;

    public GameObject mBaseObj;
    public GameObject mAdviceObj;
    public GameObject mGuideArrow;

    /// <summary>
    /// Set only when the guide panel is spawned in AdviceEnd or ButtonActionAdviceSuccess; stages 2
    /// to 4, SkillAnimationEnd and EnemyDie rely on it.
    /// </summary>
    private csTutorialAnimationController mAnimationController;

    /// <summary>
    /// Index of the next line within the current stage's list.
    /// </summary>
    private int mMentListIndex = 0;
    private int mMentIndex = 0;

    /// <summary>
    /// Maps "Tutorial_&lt;n&gt;" to stage n's lines in table order.
    /// </summary>
    private Dictionary<string, List<string>> mToturialMent = new Dictionary<string, List<string>>();

    /// <summary>
    /// True once the current line is fully shown and waits for the button; false while it is
    /// typing.
    /// </summary>
    private bool mMentState = false;

    private string mMentString = string.Empty;
    /// <summary>
    /// Key of the current stage in mToturialMent.
    /// </summary>
    private string mCurrentIndex = string.Empty;

	//======================================================================================


    void Awake()
    {
        // Built only once, so a second Awake keeps the loaded lines.
        if (mToturialMent.Count == 0)
        {
            string mLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
            if (mLanguage == string.Empty)
                mLanguage = "kr";

            XmlDocument xd = csXMLParserManager.GetInstance().GetXmlDocumentFileName("Tutoment");
            XmlNode root = xd.DocumentElement;
            if (root.HasChildNodes)
            {
                XmlNodeList childs = root.ChildNodes;

                List<string> mMentList = new List<string>();

                // Rows are grouped by consecutive scene numbers: a change stores the collected
                // list under the previous number, and the last row stores the final list. Rows 1,
                // 1, 2 give Tutorial_1 two lines and Tutorial_2 one. Each scene's rows must be
                // contiguous, because Dictionary.Add throws on a repeated key.
                int mCurrentSceneNumber = 1;

                for (int i = 0; i < childs.Count; i++)
                {
                    XmlNode node = childs[i];

                    string value = node.ChildNodes[0].InnerXml;
                    string mMent_kr = node.ChildNodes[1].InnerXml;
                    string mMent_en = node.ChildNodes[2].InnerXml;
                    string mMent_jp = node.ChildNodes[3].InnerXml;
                    string mMent_ch = node.ChildNodes[4].InnerXml;
                    string mMent_tw = node.ChildNodes[5].InnerXml;
                    string mMent_fr = node.ChildNodes[6].InnerXml;
                    string mMent_ru = node.ChildNodes[7].InnerXml;
                    string mMent_es = node.ChildNodes[8].InnerXml;
                    string mMent_de = node.ChildNodes[9].InnerXml;

                    // A value such as "Tutorial_3" becomes 3; int.Parse throws on any other
                    // remainder.
                    int mSceneNumber = int.Parse(value.Replace("Tutorial_", string.Empty));

                    if (mCurrentSceneNumber != mSceneNumber)
                    {
                        mToturialMent.Add("Tutorial_" + mCurrentSceneNumber.ToString(), mMentList);

                        mCurrentSceneNumber = mSceneNumber;

                        mMentList = new List<string>();
                    }

                    string mMent = string.Empty;

                    // An unknown language code leaves the line empty, and an empty line is
                    // treated as finished at once in ShowMent.
                    if (mLanguage == "kr")
                        mMent = mMent_kr;
                    else if (mLanguage == "en")
                        mMent = mMent_en;
                    else if (mLanguage == "jp")
                        mMent = mMent_jp;
                    else if (mLanguage == "ch")
                        mMent = mMent_ch;
                    else if (mLanguage == "tw")
                        mMent = mMent_tw;
                    else if (mLanguage == "fr")
                        mMent = mMent_fr;
                    else if (mLanguage == "ru")
                        mMent = mMent_ru;
                    else if (mLanguage == "es")
                        mMent = mMent_es;
                    else if (mLanguage == "de")
                        mMent = mMent_de;

                    // Backslash-n and backslash-t sequences from the table become a real newline
                    // and tab before typing.
                    mMent = mMent.Replace(@"\n", "\n");
                    mMent = mMent.Replace(@"\t", "\t");

                    mMentList.Add(mMent);

                    if (i + 1 == childs.Count)
                        mToturialMent.Add("Tutorial_" + mCurrentSceneNumber.ToString(), mMentList);


                }
            }
        }
    }

    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        // Starts stage 1 from its first line.
        if (_tag == "TutorialStart")
        {
            mCurrentIndex = "Tutorial_1";
            MentSetting();
        }
        else if (_tag == "HeroAnimationEnd")
        {
            // The animation-end tags clear the label and schedule the next line through Invoke
            // instead of calling MentSetting directly.
            mMentState = false;
            mMentLabel.text = string.Empty;

            Invoke("MentSetting", 0f);
        }
        else if (_tag == "MoveAnimationEnd")
        {
            mMentState = false;
            mMentLabel.text = string.Empty;

            Invoke("MentSetting", 0f);
        }
        else if (_tag == "AttackAnimationEnd")
        {
            mMentState = false;
            mMentLabel.text = string.Empty;

            Invoke("MentSetting", 0f);
        }
        else if (_tag == "SkillAnimationEnd")
        {
            // Shows only the third enemy and fires a sword aura from just right of the hero, at y
            // 0, toward x 1.8, with this controller as its tutorial listener.
            mAnimationController.mEnemy_1.SetActive(false);
            mAnimationController.mEnemy_2.SetActive(false);
            mAnimationController.mEnemy_3.SetActive(true);

            GameObject mSkill = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Skill_Sword01", string.Empty);
            Vector3 mTargetPos = Vector3.zero;

            Vector3 mStartPos = mAnimationController.mHeroObj.transform.position;
            mStartPos.y = 0f;
            mStartPos.x += 0.2f;
            mTargetPos.x = 1.8f;
            mSkill.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            mSkill.transform.position = mStartPos;
            csHeroSwordAuraController mSwordAura = mSkill.GetComponent<csHeroSwordAuraController>();
            mSwordAura.mHeroObj = null;
            mSwordAura.mTargetPos = mTargetPos;
            mSwordAura.mAtt = 9999;
            mSwordAura.mTutorialListener = this;
            mSwordAura.mIsPlay = true;
        }
        else if (_tag == "EnemyDie")
        {
            mMentState = false;
            mMentLabel.text = string.Empty;

            // The next line follows after 0.5 s and the chest appears 0.2 s later, while the guide
            // panel is destroyed at once.
            Invoke("MentSetting", 0.5f);

            Invoke("CreateBox", 0.7f);

            Destroy(mAnimationController.gameObject);

            mMainController.FindHeirachyTransform(mMainController.mUiRoot, false, "Tutorial_1");

        }
        else if (_tag == "BoxGet")
        {
            mGuideArrow.SetActive(false);
            mMentState = false;
            mMentLabel.text = string.Empty;

            Invoke("MentSetting", 0f);
        }
        else if (_tag == "ItemTapClick")
        {
            // Each of these UI tags moves the guide arrow onto the matching highlight object and
            // passes the same step name to FindHeirachyTransform.
            mGuideArrow.SetActive(true);
            mGuideArrow.transform.position = mMainController.mTutorial_3_Obj.transform.position;

            mMainController.FindHeirachyTransform(mMainController.mUiRoot, false, "Tutorial_3");
        }
        else if (_tag == "BoxOpenClear")
        {
            mGuideArrow.SetActive(false);
            mMentState = false;
            mMentLabel.text = string.Empty;

            Invoke("MentSetting", 0f);
        }
        else if (_tag == "HeroTapClick")
        {
            mGuideArrow.SetActive(true);
            mGuideArrow.transform.position = mMainController.mTutorial_5_Obj.transform.position;

            mMainController.FindHeirachyTransform(mMainController.mUiRoot, false, "Tutorial_5");
        }
        else if (_tag == "HeroBuyPopup")
        {
            mGuideArrow.SetActive(true);
            mGuideArrow.transform.position = mHeroBuyController.mTutorial_6_Obj.transform.position;

            mMainController.FindHeirachyTransform(mMainController.mUiRoot, false, "Tutorial_6");
        }
        else if (_tag == "HeroBuySuccess")
        {
            mGuideArrow.SetActive(true);
            mGuideArrow.transform.position = mHeroBuyController.mTutorial_7_Obj.transform.position;

            mMainController.FindHeirachyTransform(mMainController.mUiRoot, false, "Tutorial_7");
        }
        else if (_tag == "TutorialMapTap")
        {
            mGuideArrow.SetActive(true);
            mGuideArrow.transform.position = mMainController.mTutorial_8_Obj.transform.position;

            mMainController.FindHeirachyTransform(mMainController.mUiRoot, false, "Tutorial_8");
        }
        else if (_tag == "TutorialGoTown")
        {
            mGuideArrow.SetActive(true);
            mGuideArrow.transform.position = mMainController.mTutorial_9_Obj.transform.position;

            mMainController.FindHeirachyTransform(mMainController.mUiRoot, false, "Tutorial_9");
        }
        else if (_tag == "TutorialEnd")
        {
            Destroy(mGuideArrow);
            mMentState = false;
            mMentLabel.text = string.Empty;

            Invoke("MentSetting", 0f);
        }
        else if (_tag == "AdviceEnd")
        {
            Destroy(mAdviceObj);

            GameObject mGuideObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GuidePanel", string.Empty);
            mGuideObj.transform.parent = mMainController.mAnchor_Center;
            mGuideObj.transform.localScale = new Vector3(1f, 1f, 1f);
            mGuideObj.transform.localPosition = new Vector3(0f, -10f, 0f);
            mAnimationController = mGuideObj.GetComponent<csTutorialAnimationController>();
            mAnimationController.mController = this;

            mCurrentIndex = "Tutorial_2";
            mMentListIndex = 0;
        }



    }

    /// <summary>
    /// Spawns the practice chest button at local x 397 under the chest anchor in tutorial mode,
    /// reporting to this controller, and creates the guide arrow that later stages move around.
    /// </summary>
    void CreateBox()
    {
        csBGMManager.PlayEffect("Sound_0_12_box_drop");
        GameObject mChestButtonObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestButton", string.Empty);
        mChestButtonObj.transform.parent = mMainController.mChestAnchor;
        mChestButtonObj.transform.localScale = new Vector3(1f, 1f, 1f);
        Vector3 mStartPos = new Vector3(397, 0f, 0f);
        mChestButtonObj.transform.localPosition = mStartPos;
        string mChestState = "B";
        mChestButtonObj.GetComponent<csChestButtonSetting>().mTutorial = true;
        mChestButtonObj.GetComponent<csChestButtonSetting>().mListener = this;
        mChestButtonObj.GetComponent<csChestButtonSetting>().SettingImage(mChestState, 0, "연습용");
        mChestButtonObj.GetComponent<csChestButtonSetting>().mMainController = mMainController;

        mGuideArrow = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Guide_Arrow", string.Empty);
        mGuideArrow.transform.parent = mMainController.mAnchor_Center;
        mGuideArrow.transform.localScale = new Vector3(1f, 1f, 1f);
        mGuideArrow.transform.position = mChestButtonObj.transform.position;
    }

    /// <summary>
    /// First press while typing cancels the loop, shows the whole line and advances the index; the
    /// next press, with mMentState true, starts the following line.
    /// </summary>
    public void ButtonActionEnter()
    {
        //메세지 라벨과 MentIndex 일치할떄 다음을 실행, 아닐때는 딜레이 타임을 없애고 출력
        if (mMentState)
        {
            mMentState = false;
            Invoke("MentSetting", 0f);
        }
        else
        {
            CancelInvoke("ShowMent");
            mMentLabel.text = mMentString;

            mMentIndex = 0;
            mMentString = string.Empty;
            mMentListIndex++;

            mMentState = true;
        }
    }

    void MentSetting()
    {
        if(!mBaseObj.activeSelf)
            mBaseObj.SetActive(true);

        // mCurrentIndex must be a key built in Awake, or the lookup throws.
        if (mToturialMent[mCurrentIndex].Count > mMentListIndex)
        {
            mMentString = mToturialMent[mCurrentIndex][mMentListIndex];
            mMentLabel.text = string.Empty;

            ShowMent();
        }
        else
        {
            if (mCurrentIndex == "Tutorial_1")
            {
                mBaseObj.SetActive(false);
                mAdviceObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/TutoPanel", string.Empty);
                mAdviceObj.transform.parent = mMainController.mUiCameraTransform;
                mAdviceObj.transform.localScale = new Vector3(1f, 1f, 1f);
                mAdviceObj.transform.position = new Vector3(0f, 0f, 0f);
                mAdviceObj.GetComponent<csTutoAdvice>().mButton.mListener = this;
            }
            else if (mCurrentIndex == "Tutorial_2")
            {
                mBaseObj.SetActive(false);
                mAnimationController.mAnimator.SetTrigger("Move");

                mCurrentIndex = "Tutorial_3";
                mMentListIndex = 0;
            }
            else if (mCurrentIndex == "Tutorial_3")
            {
                mBaseObj.SetActive(false);
                mAnimationController.mAnimator.SetTrigger("Enemy");
                
                mCurrentIndex = "Tutorial_4";
                mMentListIndex = 0;
            }
            else if (mCurrentIndex == "Tutorial_4")
            {
                mBaseObj.SetActive(false);
                mAnimationController.mAnimator.SetTrigger("Skill");
                
                mCurrentIndex = "Tutorial_5";
                mMentListIndex = 0;
            }
            else if (mCurrentIndex == "Tutorial_5")
            {
                mMainController.FindHeirachyTransform(mMainController.mUiRoot, false, "Tutorial_1");

                mBaseObj.SetActive(false);
                mCurrentIndex = "Tutorial_6";
                mMentListIndex = 0;

                // Stage 5 grants 10 gems without the third flag and refreshes the displayed
                // totals.
                csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "10", false);
                mMainController.RefreshCharge();
            }
            else if (mCurrentIndex == "Tutorial_6")
            {
                mBaseObj.SetActive(false);
                mCurrentIndex = "Tutorial_7";
                mMentListIndex = 0;

                // Reuses the arrow created in CreateBox, so stage 6 needs the chest step to have
                // run first.
                mGuideArrow.SetActive(true);
                mGuideArrow.transform.position = mMainController.mTutorial_2_Obj.transform.position;

                mMainController.FindHeirachyTransform(mMainController.mUiRoot, false, "Tutorial_2");
            }
            else if (mCurrentIndex == "Tutorial_7")
            {
                mBaseObj.SetActive(false);
                mCurrentIndex = "Tutorial_8";
                mMentListIndex = 0;

                mGuideArrow.SetActive(true);
                mGuideArrow.transform.position = mMainController.mTutorial_4_Obj.transform.position;

                mMainController.FindHeirachyTransform(mMainController.mUiRoot, false, "Tutorial_4");
            }
            else if (mCurrentIndex == "Tutorial_8")
            {
                // Stage 8 ends the tutorial: it saves the flag that the story scene checks, starts
                // enemy and ore creation and destroys this object.
                mMainController.FindHeirachyTransform(mMainController.mUiRoot, true, string.Empty);

                csPlayerSecure.GetInstance().SetString("TutorialSate", "Y"); // 튜토리얼 진짜 스타트
                mMainController.ButtonActionEventPopup();

                mMainController.mEnemyCreateController.CreateEnemySetting();
                mMainController.mEnemyCreateController.CreateOreSetting();
                Destroy(gameObject);

                Debug.Log("끄읏");

                // The dove timer starts now; the start time is saved as "Time_<t>" and the create
                // time as "Time_1", and the same values are set on the timer utility.
                int mStartTime = csTimerCheckedUtill.GetInstance().GetTime();
                csPlayerSecure.GetInstance().SetString("DoveStartServerTime", "Time_" + mStartTime.ToString());
                csPlayerSecure.GetInstance().SetString("DoevCreateTime", "Time_1");
                csTimerCheckedUtill.GetInstance().mDoveCreateTime = 1;
                csTimerCheckedUtill.GetInstance().mDoveStartTime = mStartTime;
                mMainController.mWhiteDoveState = true;
                mMainController.WhiteDoveCreateSetting();
            }
        }
    }

    void ShowMent()
    {
        // An index past the end is logged, and the line is then treated as finished.
        if(mMentString.Length <= mMentIndex)
        {
            Debug.Log("MentString Index Error ==== " + mMentString);
            mMentIndex = 0;
            mMentString = string.Empty;
            mMentListIndex++;

            mMentState = true;
            return;
        }
        char _letter = mMentString[mMentIndex];
        mMentLabel.text += _letter;
        mMentIndex++;

        // Types one character every 0.05 s; at the end it waits for the button by setting
        // mMentState rather than scheduling the next line.
        if (mMentString.Length > mMentIndex)
        {
            Invoke("ShowMent", 0.05f);
        }
        else
        {
            mMentIndex = 0;
            mMentString = string.Empty;
            mMentListIndex++;

            mMentState = true;
        }
    }

    /// <summary>
    /// Destroys the advice panel, spawns the guide panel under the center anchor and wires its
    /// animation controller back to this one before stage 2 begins.
    /// </summary>
    public void ButtonActionAdviceSuccess()
    {
        Destroy(mAdviceObj);

        GameObject mGuideObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GuidePanel", string.Empty);
        mGuideObj.transform.parent = mMainController.mAnchor_Center;
        mGuideObj.transform.localScale = new Vector3(1f, 1f, 1f);
        mGuideObj.transform.localPosition = new Vector3(0f, -10f, 0f);
        mAnimationController = mGuideObj.GetComponent<csTutorialAnimationController>();
        mAnimationController.mController = this;

        mCurrentIndex = "Tutorial_2";
        mMentListIndex = 0;
    }
    
}
