/*
 * Runs both the title menu and the in-game overlay in one scene, and the PlayerPrefs key "reload"
 * picks which one Start builds. At 0 it shows the main menu, the stage list and the collection
 * panel. At any other value it activates the game objects for the stage stored in "Stage". Stage
 * buttons write "Stage", set reload to 1 and reload scene 0. MainMenu writes 0 and reloads to
 * return to the menu. While the collection panel is open, isCollection makes the other menu
 * buttons do nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class MenuController : MonoBehaviour
{
    /// <summary>
    /// setGameScene switches these objects by index, so their order matters: slots 3 to 6 are
    /// forced off for some stages.
    /// </summary>
    public GameObject[] gameSceneObjects;
    public UILabel playButtonLabel;
    public GameObject stageButtons;
    /// <summary>
    /// Start hides locks[i] when stage i+1 is cleared, but only for the first 15 entries.
    /// </summary>
    public GameObject[] locks;
    public GameObject menuButton;
    public UILabel menuLabel;
    public UILabel[] stageLabel;
    public UILabel[] highScoreLabel;
    public GameObject mainMenuButtons;
    public UILabel collectionLabel;
    public UILabel gamecenterLabel;
    private int iconId;
    public GameObject title;
    public GameObject title_en;


    public GameObject moreGamesButton;
    public GameObject recommendButton;
    public UILabel recommendLabel;
    public UILabel moraGamesLabel;
    public UILabel backButtonLabel;

    public GameObject lifeLabel;
    public GameObject collectionPanelObj;
    public UILabel collectionCloseLabel;
    /// <summary>
    /// True while the collection panel is open; StageSelection, ShowCollection, ShowLeaderboard,
    /// MoreGames and Recommend return at once while it is set.
    /// </summary>
    private bool isCollection = false;
    /// <summary>
    /// Holds the reload value captured on pause so resume can write it back. It starts at 0, so a
    /// resume with no earlier pause writes 0.
    /// </summary>
    private int reloadBeforePause;
    public GameObject bg;

    /// <summary>
    /// Static, so every instance shares it. It is set on the first Escape press and cleared by
    /// Start or any focus change.
    /// </summary>
    [System.NonSerialized]
    public static bool isPress = false;

    [System.NonSerialized]
    public static bool startFlag = false;

    /// <summary>
    /// Applies active to every slot except those forced off for the current stage. Stages 12 and 13
    /// force slots 3 to 5 off, stage 16 forces slots 4 to 6 off, and any other stage forces slot 6
    /// off. For example, stage 16 with active true shows slot 3 and hides slot 6, while stage 12
    /// shows slot 6 and hides slot 3.
    /// </summary>
    public virtual void setGameScene(bool active)
    {
        int stage = PlayerPrefs.GetInt("Stage", 0);

        for (int i = 0; i < gameSceneObjects.Length; i++)
            if (stage == 12 || stage == 13)
            {
                switch (i)
                {
                    case 3:
                    case 4:
                    case 5:
                        gameSceneObjects[i].SetActive(false);
                        break;
                    default:
                        gameSceneObjects[i].SetActive(active);
                        break;
                }
            }
            else if (stage == 16)
            {
                switch (i)
                {
                    case 4:
                    case 5:
                    case 6:
                        gameSceneObjects[i].SetActive(false);
                        break;
                    default:
                        gameSceneObjects[i].SetActive(active);
                        break;
                }
            }
            else if (i == 6)
                gameSceneObjects[i].SetActive(false);
            else
                gameSceneObjects[i].SetActive(active);
    }

    public virtual void Start()
    {
        isCollection = false;
        isPress = false;

        // Only 0 builds the menu; every other value, not just 1, takes the game branch.
        if (PlayerPrefs.GetInt("reload", 0) == 0)
        {
            ShSupportTs.shSupportToolsAsnCS.DestroyScriptableTimelinePlayer();
            EasyWebview.HideIconAd("GameOvericonBanner1");
            EasyWebview.HideIconAd("GameOvericonBanner2");
            bg.SetActive(true);
            setGameScene(false);

            BGM.audioFadeOut = true;

            startFlag = false;

            for (int i = 0; i < stageLabel.Length; i++)
            {

                if (Application.systemLanguage.ToString() == "Japanese")
                    stageLabel[i].text = "ステージ " + (i + 1);
                else
                    stageLabel[i].text = "Stage " + (i + 1);

                // Stage i+1 counts as cleared when StageClear<i+1> is above 0, and Complete! also
                // needs Item<i+1> above 0. For example, i = 2 reads StageClear3 and Item3.
                if (PlayerPrefs.GetInt("StageClear" + (i + 1), 0) > 0)
                {
                    if (i < 15)
                        locks[i].SetActive(false);
                    if (PlayerPrefs.GetInt("Item" + (i + 1), 0) > 0)
                        highScoreLabel[i].text = "Complete!";
                    else
                        highScoreLabel[i].text = string.Empty;
                }
                else
                    highScoreLabel[i].text = string.Empty;
            }

            if (Application.systemLanguage.ToString() == "Japanese")
            {
                playButtonLabel.text = "ステージセレクト";
                collectionLabel.text = "コレクション";
                gamecenterLabel.text = "ランキング ";
                recommendLabel.text = "おすすめアプリ";
                moraGamesLabel.text = "他のゲーム";
                backButtonLabel.text = "戻る";
                collectionCloseLabel.text = "閉じる";
                title_en.SetActive(false);
            }
            else
            {
                title.SetActive(false);
                // For languages other than Japanese, the recommend button is hidden and the
                // more-games button is moved to local x 0.
                recommendButton.SetActive(false);

                var localPos = moreGamesButton.transform.localPosition;
                localPos.x = 0;
                moreGamesButton.transform.localPosition = localPos;
            }

            lifeLabel.SetActive(false);
            menuButton.SetActive(false);
            var position = mainMenuButtons.transform.localPosition;
            position.y = 135;
            mainMenuButtons.transform.localPosition = position;

        }
        else
        {
            bg.SetActive(false);
            setGameScene(true);

            BGM.audioFadeOut = false;
            BGM.audioPause(true);
            BGM.audioPause(false);

            mainMenuButtons.SetActive(false);
            stageButtons.SetActive(false);

            startFlag = true;
            menuButton.SetActive(true);
            title.SetActive(false);
            title_en.SetActive(false);

            lifeLabel.SetActive(true);


        }

        // This runs in both branches, so the menu label is set whether or not the menu is shown.
        if (Application.systemLanguage.ToString() == "Japanese")
            menuLabel.text = "メニュー ";

    }

    public virtual void OnApplicationFocus(bool focusStatus)
    {
        isPress = false;
    }

    // Update is called once per frame
    public virtual void Update()
    {
        // GetKey stays true on every frame the key is held, so isPress limits a hold to one
        // action. On the menu (reload 0) it calls showBackKeyAd, and in play (reload 1) it starts
        // MainMenu. Any other reload value does nothing and leaves isPress false.
        if (Input.GetKey(KeyCode.Escape) && isPress == false)
        {
            int reload = PlayerPrefs.GetInt("reload", 0);
            if (reload == 0)
            {
                isPress = true;
                Binding.showBackKeyAd();

            }
            else if (reload == 1)
            {
                isPress = true;
                StartCoroutine(MainMenu());
            }

        }
    }

    public virtual void StageSelection()
    {
        if (isCollection)
            return;
        // Slides the main buttons to x -1.5 and the stage list to x 0 together over 0.8 seconds.
        Hashtable arg = iTween.Hash("x", -1.5f, "time", 0.8f);
        iTween.MoveTo(mainMenuButtons, arg);
        Hashtable arg2 = iTween.Hash("x", 0, "time", 0.8f);
        iTween.MoveTo(stageButtons, arg2);
    }

    public virtual void ShowCollection()
    {
        if (isCollection)
            return;
        // Copies the open state into UIButtonSound.isCollection alongside this controller's own
        // flag.
        UIButtonSound.isCollection = true;
        isCollection = true;
        iTween.MoveTo(collectionPanelObj, iTween.Hash("y", 0, "delay", .1f));
    }

    /// <summary>
    /// Has no isCollection guard, so calling it when the panel is already closed just repeats the
    /// move to y 2.5.
    /// </summary>
    public virtual void CloseCollection()
    {
        UIButtonSound.isCollection = false;
        isCollection = false;
        iTween.MoveTo(collectionPanelObj, iTween.Hash("y", 2.5f, "delay", .1f));
    }

    public virtual void GotoMenu()
    {
        // Reverses StageSelection. The stage list leaves to x 1.5, while the main buttons jump to
        // local x -600 and then tween to x 0, so they always start from the same point wherever
        // the last tween left them.
        Hashtable arg = iTween.Hash("x", 1.5f, "time", 0.8f);
        iTween.MoveTo(stageButtons, arg);
        Hashtable arg2 = iTween.Hash("x", 0, "time", 0.8f);
        var menuPos = mainMenuButtons.transform.localPosition;
        menuPos.x = -600;
        mainMenuButtons.transform.localPosition = menuPos;
        iTween.MoveTo(mainMenuButtons, arg2);

    }

    public virtual void Retry()
    {
        // Places two icon rects, each 60 by 231 scaled by density: one at the left edge, one at
        // the width minus 60 scaled pixels. Both have their top at half the height minus 100
        // scaled pixels, and Screen.height / 2 uses integer division. For example, density 2 on a
        // 1280 by 720 screen gives y 160, x 1160 and a 120 by 462 rect. Both are hidden at once,
        // and reload 1 makes the reloaded scene restart the current stage.
        float density = DisplayMetricsAndroid.Density;
        float y = Screen.height / 2 - 100 * density;
        float x = Screen.width - 60 * density;
        EasyWebview.AddIconWebRect("http://iconads.example/tsukamitore/iconad_g_a.html", 0, Mathf.FloorToInt(y), Mathf.FloorToInt(60f * density), Mathf.FloorToInt(231f * density), "GameOvericonBanner1");
        EasyWebview.AddIconWebRect("http://iconads.example/tsukamitore/iconad_g2_a.html", Mathf.FloorToInt(x), Mathf.FloorToInt(y), Mathf.FloorToInt(60f * density), Mathf.FloorToInt(231f * density), "GameOvericonBanner2");
        EasyWebview.HideIconAd("GameOvericonBanner1");
        EasyWebview.HideIconAd("GameOvericonBanner2");
        PlayerPrefs.SetInt("reload", 1);
        Application.LoadLevel(0);

    }

    /// <summary>
    /// Started from Update's Escape handling. It writes reload 0 before the 0.3 second wait and
    /// saves it before loading scene 0, so the reloaded scene's Start takes the menu branch.
    /// </summary>
    public virtual IEnumerator MainMenu()
    {
        PlayerPrefs.SetInt("reload", 0);
        yield return new WaitForSeconds(0.3f);
        menuButton.SetActive(false);
        PlayerPrefs.Save();
        Application.LoadLevel(0);

    }

    public virtual void ShowLeaderboard()
    {
        if (isCollection)
            return;
        Ranking.ShowRanking();

    }

    /// <summary>
    /// Quitting or pausing resets reload to 0 and saves it, so the next launch opens on the main
    /// menu; resuming puts back the value that pausing found.
    /// </summary>
    public virtual void OnApplicationQuit()
    {
        PlayerPrefs.SetInt("reload", 0);
        PlayerPrefs.Save();

    }

    public virtual void OnApplicationPause(bool pauseStatus)
    {
        // Only a pause reads the key. For example, pausing during play with reload 1 stores 1 and
        // writes 0, and resuming writes that 1 back.
        if (pauseStatus)
            reloadBeforePause = PlayerPrefs.GetInt("reload", 0);
        PlayerPrefs.SetInt("reload", pauseStatus ? 0 : reloadBeforePause);
        PlayerPrefs.Save();

    }

    public virtual void MoreGames()
    {
        if (isCollection)
            return;
        Binding.showMoreGames();
    }

    public virtual void Recommend()
    {
        if (isCollection)
            return;
        Binding.showRecommend();
    }

    /// <summary>
    /// Reloads straight into play with the stored stage plus one and checks no unlock: stage 5
    /// becomes 6, and an unset Stage reads 0 and becomes 1.
    /// </summary>
    public virtual void NextStage()
    {
        int stage = PlayerPrefs.GetInt("Stage", 0);
        PlayerPrefs.SetInt("Stage", stage + 1);
        PlayerPrefs.SetInt("reload", 1);
        Application.LoadLevel(0);
    }

    /// <summary>
    /// Stage 1 is always open. Each later GotoStageN runs only when StageClear&lt;N-1&gt; is above
    /// 0, and otherwise the tap does nothing.
    /// </summary>
    public virtual void GotoStage1()
    {
        PlayerPrefs.SetInt("Stage", 1);
        PlayerPrefs.SetInt("reload", 1);
        Application.LoadLevel(0);

    }

    public virtual void GotoStage2()
    {
        if (PlayerPrefs.GetInt("StageClear1", 0) > 0)
        {
            PlayerPrefs.SetInt("Stage", 2);
            PlayerPrefs.SetInt("reload", 1);
            Application.LoadLevel(0);

        }
    }

    public virtual void GotoStage3()
    {
        if (PlayerPrefs.GetInt("StageClear2", 0) > 0)
        {
            PlayerPrefs.SetInt("Stage", 3);
            PlayerPrefs.SetInt("reload", 1);
            Application.LoadLevel(0);

        }
    }

    public virtual void GotoStage4()
    {
        if (PlayerPrefs.GetInt("StageClear3", 0) > 0)
        {
            PlayerPrefs.SetInt("Stage", 4);
            PlayerPrefs.SetInt("reload", 1);
            Application.LoadLevel(0);

        }
    }

    public virtual void GotoStage5()
    {
        if (PlayerPrefs.GetInt("StageClear4", 0) > 0)
        {
            PlayerPrefs.SetInt("Stage", 5);
            PlayerPrefs.SetInt("reload", 1);
            Application.LoadLevel(0);

        }
    }

    public virtual void GotoStage6()
    {
        if (PlayerPrefs.GetInt("StageClear5", 0) > 0)
        {
            PlayerPrefs.SetInt("Stage", 6);
            PlayerPrefs.SetInt("reload", 1);
            Application.LoadLevel(0);

        }
    }

    public virtual void GotoStage7()
    {
        if (PlayerPrefs.GetInt("StageClear6", 0) > 0)
        {
            PlayerPrefs.SetInt("Stage", 7);
            PlayerPrefs.SetInt("reload", 1);
            Application.LoadLevel(0);

        }
    }

    public virtual void GotoStage8()
    {
        if (PlayerPrefs.GetInt("StageClear7", 0) > 0)
        {
            PlayerPrefs.SetInt("Stage", 8);
            PlayerPrefs.SetInt("reload", 1);
            Application.LoadLevel(0);

        }
    }

    public virtual void GotoStage9()
    {
        if (PlayerPrefs.GetInt("StageClear8", 0) > 0)
        {
            PlayerPrefs.SetInt("Stage", 9);
            PlayerPrefs.SetInt("reload", 1);
            Application.LoadLevel(0);

        }
    }

    public virtual void GotoStage10()
    {
        if (PlayerPrefs.GetInt("StageClear9", 0) > 0)
        {
            PlayerPrefs.SetInt("Stage", 10);
            PlayerPrefs.SetInt("reload", 1);
            Application.LoadLevel(0);

        }
    }

    public virtual void GotoStage11()
    {
        if (PlayerPrefs.GetInt("StageClear10", 0) > 0)
        {
            PlayerPrefs.SetInt("Stage", 11);
            PlayerPrefs.SetInt("reload", 1);
            Application.LoadLevel(0);

        }
    }

    public virtual void GotoStage12()
    {
        if (PlayerPrefs.GetInt("StageClear11", 0) > 0)
        {
            PlayerPrefs.SetInt("Stage", 12);
            PlayerPrefs.SetInt("reload", 1);
            Application.LoadLevel(0);

        }
    }

    public virtual void GotoStage13()
    {
        if (PlayerPrefs.GetInt("StageClear12", 0) > 0)
        {
            PlayerPrefs.SetInt("Stage", 13);
            PlayerPrefs.SetInt("reload", 1);
            Application.LoadLevel(0);

        }
    }

    public virtual void GotoStage14()
    {
        if (PlayerPrefs.GetInt("StageClear13", 0) > 0)
        {
            PlayerPrefs.SetInt("Stage", 14);
            PlayerPrefs.SetInt("reload", 1);
            Application.LoadLevel(0);

        }
    }

    public virtual void GotoStage15()
    {
        if (PlayerPrefs.GetInt("StageClear14", 0) > 0)
        {
            PlayerPrefs.SetInt("Stage", 15);
            PlayerPrefs.SetInt("reload", 1);
            Application.LoadLevel(0);

        }
    }

    /// <summary>
    /// The last stage entry; like the others, it is gated by the previous stage's clear key,
    /// StageClear15.
    /// </summary>
    public virtual void GotoStage16()
    {
        if (PlayerPrefs.GetInt("StageClear15", 0) > 0)
        {
            PlayerPrefs.SetInt("Stage", 16);
            PlayerPrefs.SetInt("reload", 1);
            Application.LoadLevel(0);

        }
    }
}
