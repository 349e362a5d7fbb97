/*
 * One clickable row of the friend list, showing name, rank, logo and online state; clicking it
 * opens that friend's profile.
 */
using mercApp.core;
using mercApp.models;
using UnityEngine;
using UnityEngine.UI;
using mercApp.models.profiles;

namespace prefabs {
    public class FriendlistItem : MonoBehaviour {

        public Text _textName;
        public Image _imgOnline;
        public Image _imgRank;
        public Logo _logo;
        public GameObject _pendingLayer;
        public Color _colorOnline;
        public Color _colorOffline;

        User.Friend _model;

        void Start()
        {
            // The click handler goes on the Button component of this same object.
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        public void SetData(User.Friend friend)
        {
            _model = friend;

            // The pending layer covers every friend whose status is anything other than "active".
            _pendingLayer.SetActive(_model.status != "active");
            _textName.text = _model.name;

            _imgRank.sprite = Models.con.GetRankSprite(_model.rank);
            _logo.SetData(_model);
            _imgOnline.color = _model.online ? _colorOnline : _colorOffline;
        }

        private void OnClick(){
            UserHelpers.DisplayProfile(_model);
        }
    }
}
