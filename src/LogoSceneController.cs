/*
 * Overlay with a progress bar shown during automatic login at startup. The bar is split into
 * stages: the auth stages from UserDatabaseRequestManager plus two. Connected, BaseLoginFinished
 * and ServerAuthStageFinished each jump the bar to stage/count. While waiting for a stage, a
 * timeout coroutine creeps the bar forward, and if the timeout expires it hides the overlay.
 * AuthFinished switches the bar to scene-loading progress.
 */
using IxnoTec.Client;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LogoSceneController : MonoBehaviour
{
    //enter point from logo scene
    public static LogoSceneController Instance;

    public RectTransform ProgressLine;
    public Text StatusText;

    /// <summary>
    /// Static, so the values are shared between the static LoginFailed path and the current
    /// instance.
    /// </summary>
    private static int stageCounter;
    private static int serverAuthStage;
    private float subProgressMeter;
    private Coroutine timeoutRoutine;

    private const float connectionTimeout = 5f;
    private const float baseAuthTimeout = 10f;
    private const float authStageTimeout = 5f;

    void Start()
    {
        Instance = this;

        var lastLoginType = GamePrefs.LastLoginPlatform;
        // A stored value of -1 means there is no previous login to resume, so the overlay is
        // hidden at once.
        if(lastLoginType == -1)
        {
            Disable();
        }
        else
        {
            SetProgress(0f);
            StatusText.text = "Подключение";

            // For example, with 3 server auth stages stageCounter is 5, so each finished stage
            // adds 0.2 to the bar.
            stageCounter = UserDatabaseRequestManager.AuthStageCounter + 2; //+2 for server connection and loading
            serverAuthStage = 0;

            StartTimeout(connectionTimeout);
        }
    }

    void SetProgress(float progress)
    {
        ProgressLine.anchorMax = new Vector2(progress, 1f);
    }

    /// <summary>
    /// The previous timer is stopped before the enabled check, so a disabled controller never keeps
    /// a timer running.
    /// </summary>
    public void StartTimeout(float timeout)
    {
        if(timeoutRoutine != null)
        {
            StopCoroutine(timeoutRoutine);
        }

        if(!enabled) { return; }

        timeoutRoutine = StartCoroutine(LoginProgressTimeout(timeout));
    }

    IEnumerator LoginProgressTimeout(float timeout)
    {
        var timer = Time.time;

        while(Time.time - timer < timeout)
        {
            // Creeps forward by deltaTime/stageCounter each frame, capped at 1. With 5 stages, one
            // second of waiting adds about 0.2, roughly one stage's width.
            subProgressMeter = Mathf.Min(subProgressMeter + Time.deltaTime / stageCounter, 1f);
            SetProgress(subProgressMeter);
            yield return null;
        }

        // Running out of time without the next stage call hides the overlay.
        Disable();
    }

    public static void LoginFailed()
    {
        if (Instance)
        {
            Instance.Disable();
        }
    }

    /// <summary>
    /// Clearing enabled makes later StartTimeout and AuthFinished calls do nothing, so a hidden
    /// overlay stays hidden.
    /// </summary>
    void Disable()
    {
        if (timeoutRoutine != null)
        {
            StopCoroutine(timeoutRoutine);
        }

        enabled = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Stops the connection timer without starting a new one. BaseLoginFinished arms the next
    /// timeout.
    /// </summary>
    public void Connected()
    {
        if(timeoutRoutine != null)
        {
            StopCoroutine(timeoutRoutine);
        }

        ++serverAuthStage;
        subProgressMeter = (float)serverAuthStage / stageCounter;
        SetProgress(subProgressMeter);

        StatusText.text = "Авторизация";
    }

    public void BaseLoginFinished()
    {
        ++serverAuthStage;
        subProgressMeter = (float)serverAuthStage / stageCounter;
        SetProgress(subProgressMeter);

        StartTimeout(baseAuthTimeout);
    }

    public void ServerAuthStageFinished()
    {
        ++serverAuthStage;
        subProgressMeter = (float)serverAuthStage / stageCounter;
        SetProgress(subProgressMeter);

        StartTimeout(authStageTimeout);
    }

    public void AuthFinished(AsyncOperation loadingHandler)
    {
        if(timeoutRoutine != null)
        {
            StopCoroutine(timeoutRoutine);
        }

        if(!enabled) { return; }

        StartCoroutine(LoadProgress(loadingHandler));
    }

    IEnumerator LoadProgress(AsyncOperation loadingHandler)
    {
        SetProgress(0f);
        StatusText.text = "Загрузка";

        // Holds scene activation so the bar can be drawn. Unity stops reporting load progress at
        // 0.9 while activation is held.
        loadingHandler.allowSceneActivation = false;

        while (!loadingHandler.isDone)
        {

            // Progress is scaled by 0.9, so a load at 0.5 draws the bar at 0.45. Once loading
            // reaches 0.9, the bar is filled and the scene is allowed to activate.
            SetProgress(loadingHandler.progress * 0.9f);

            if (loadingHandler.progress >= 0.9f)
            {
                SetProgress(1f);
                loadingHandler.allowSceneActivation = true;
            }

            yield return null;
        }
    }
}
