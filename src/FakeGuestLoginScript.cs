/*
 * Logs in as a guest once the master-server connection is up, unless a login already exists, in
 * which case the object destroys itself. A failure shows an error dialog and keeps the Connected
 * handler, so a later connection tries again. A success removes the handler.
 */
using Barebones.MasterServer;
using UnityEngine;
using IxnoTec.Client;

public class FakeGuestLoginScript : MonoBehaviour
{
    void Start()
    {
        if (Msf.Client.Auth.IsLoggedIn)
        {
            Destroy(gameObject);
            return;
        }

        Msf.Connection.Connected += Connected;
    }

    private void Connected()
    {
        if (Msf.Client.Auth.IsLoggedIn)
            return;

        var loadingPromise = Msf.Events.FireWithPromise(Msf.EventNames.ShowLoading, "Logging in");

        Msf.Client.Auth.LogInAsGuest((accInfo, error) =>
        {
            // Hide progress bar
            loadingPromise.Finish(null);
            // Check if login was no successful
            if (accInfo == null)
            {
                Msf.Events.Fire(Msf.EventNames.ShowDialogBox, DialogBoxData.CreateError(error));
                Logs.Error(error);
            }
            // Unsubscribe from the event
            else
            {
                Msf.Connection.Connected -= Connected;
            }
        });
    }

}
