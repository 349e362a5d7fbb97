/*
 * Offers three ways to invite friends, each building a localized message filled with the player's
 * name or the store address and handing it to Facebook, the mail client or WhatsApp. The button
 * listeners are attached once, in Start.
 */
using Facebook.Unity;
using mercApp.models;
using UnityEngine;
using UnityEngine.UI;

public class InvitationPopup : MonoBehaviour {

    public Button _btnMail;
    public Button _btnFacebook;
    public Button _btnWhatsApp;

    private void Start() {
        _btnMail.onClick.AddListener(SendMailInvitation);
        _btnFacebook.onClick.AddListener(SendFacebookInvitation);
        // The WhatsApp button is listened to and shown only on devices whose model string contains
        // "iPhone"; on every other device it is hidden.
        if (SystemInfo.deviceModel.Contains("iPhone")) {
            _btnWhatsApp.onClick.AddListener(SendWhatsAppInvitation);
            _btnWhatsApp.gameObject.SetActive(true);
        } else {
            _btnWhatsApp.gameObject.SetActive(false);
        }
    }

    private void SendFacebookInvitation() {
        // An app request needs a logged-in Facebook session; without one the player gets an error
        // dialog and nothing is sent.
        if (FB.IsLoggedIn) {
            FB.AppRequest(Models.i18n.Get("friends.inviteFacebookText", "name", Models.user.name, "storeUrl", Models.con.game.storeUrl),
                title: Models.i18n.Get("friends.inviteFacebookTitle"));
        } else {
            Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("friends.errFbNotLoggedIn"));
        }
    }

    private void SendMailInvitation() {
        string subject = Models.i18n.Get("friends.inviteMailTitle");
        string text = Models.i18n.Get("friends.inviteMailText", "name", Models.user.name, "storeUrl", Models.con.game.storeUrl);

        // The subject and body are URL encoded, so an ampersand or hash in them stays text.
        Application.OpenURL("mailto:?subject=" + System.Uri.EscapeDataString(subject) + "&body=" + System.Uri.EscapeDataString(text));
    }

    private void SendWhatsAppInvitation() {
        string text = Models.i18n.Get("friends.inviteWhatsAppText", "storeUrl", Models.con.game.storeUrl);

        // The text is URL encoded, so the store address's own query stays part of it.
        Application.OpenURL("whatsapp://send?text=" + System.Uri.EscapeDataString(text));
    }

}
