/*
 * Sample screen that connects to a master server at the typed IP and port and shows the connection
 * status as text. The connect button is checked every frame and is visible only while the status
 * is Disconnected or None.
 */
using Barebones.MasterServer;
using Barebones.Networking;
using UnityEngine;
using UnityEngine.UI;

public class BasicsClientConnector : MonoBehaviour
{
    public Button ConnectBtn;
    public InputField Ip;
    public InputField Port;
    public Text StatusText;
    
    void Start ()
    {
        ConnectBtn.onClick.AddListener(OnConnectClick);

        Msf.Connection.StatusChanged += OnConnectionStatusChanged;
        // Called once with the current status so the label is right before any change event
        // arrives.
        OnConnectionStatusChanged(Msf.Connection.Status);
    }

	void Update ()
    {
        var canConnect = (Msf.Connection.Status == ConnectionStatus.Disconnected || Msf.Connection.Status == ConnectionStatus.None);

        ConnectBtn.gameObject.SetActive(canConnect);
	}

    public void OnConnectClick()
    {
        // int.Parse throws on empty or non-numeric port text.
        Msf.Connection.Connect(Ip.text, int.Parse(Port.text));
    }

    void OnDestroy()
    {
        Msf.Connection.StatusChanged -= OnConnectionStatusChanged;
    }

    private void OnConnectionStatusChanged(ConnectionStatus status)
    {
        StatusText.text = status.ToString();
    }
}
