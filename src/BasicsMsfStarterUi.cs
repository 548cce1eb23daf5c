/*
 * Sample screen that starts a master server on the typed port. The start button is checked every
 * frame and is hidden while the master server is running.
 */
using Barebones.MasterServer;
using UnityEngine;
using UnityEngine.UI;

// Simple script to start a master server with custom port

public class BasicsMsfStarterUi : MonoBehaviour
{
    public InputField Port;
    public Button StartMasterButton;

    void Start ()
    {
        StartMasterButton.onClick.AddListener(OnStartMasterClick);
    }

    void Update ()
    {
        StartMasterButton.gameObject.SetActive(MasterServerBehaviour.IsMasterRunning == false);
    }

    public void OnStartMasterClick()
    {
        // This uses the first MasterServerBehaviour found in the scene. If there is none, starter
        // is null and the next line throws.
        var starter = FindObjectOfType<MasterServerBehaviour>();

        starter.StartServer(int.Parse(Port.text));
    }
}
