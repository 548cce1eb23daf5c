/*
 * An admin panel that shows two player counts, online and in game, parsed by JsonHelper into an
 * integer array; its buttons only disable themselves when clicked.
 */
using System.Collections;
using NLog;
using IxnoTec.Lib.Util;
using UnityEngine;
using UnityEngine.UI;

public class RemoteControlPanel : MonoBehaviour
{
    [SerializeField] private Image _panel;
    [SerializeField] private Text _onlineText;
    [SerializeField] private Text _inGameText;
    [SerializeField] private Button _killButton;
    [SerializeField] private Button getGamesButton;
    [SerializeField] private string key;

    private Logger _logger;

    private void Awake()
    {
        _logger = LogManager.GetLogger(GetType().Name);
    }

    private void Start()
    {
        _killButton.onClick.AddListener(KillServer);
        getGamesButton.onClick.AddListener(GetGames);
        StartCoroutine(ReloadData());
    }

    private void KillServer()
    {
        _killButton.interactable = false;
    }

    private void GetGames()
    {
        getGamesButton.interactable = false;
    }

    private void OnDataLoaded(string args)
    {
        Debug.Log("Data loaded " + args);
        // A null reply leaves the counts unchanged and does not schedule another reload.
        if (args == null)
        {
            return;
        }
        // The first element is the online count and the second the in-game count, so values 120
        // and 35 show as 120 and 35; fewer than two elements throws.
        var numbers = JsonHelper.GetJsonArray<int>(args);
        _onlineText.text = numbers[0].ToString();
        _inGameText.text = numbers[1].ToString();
        StartCoroutine(ReloadData());
    }

    private IEnumerator ReloadData()
    {
        yield return new WaitForSeconds(1);
        Barebones.MasterServer.Msf.Client.UserModule.GetUserCount(key, OnDataLoaded);
    }
}
