/*
 * Each time the page is enabled it requests the latest news and fills the date, headline and
 * message from the result.
 */
using UnityEngine;
using mercApp.core.actions;
using scene.ui;
using UnityEngine.UI;
using mercApp.models;

namespace prefabs
{
    public class NewsPage : Page
    {
        public Text _txtDate;
        public Text _txtNews;
        public Text _textHeadline;

        void OnEnable()
        {
            new GetNews().Run(result => UpdateData(result.news));
        }

        public void UpdateData(GetNews.News news)
        {
            // The timestamp is converted to local time and formatted with the "g" pattern, the
            // short date and time of the current culture.
            _txtDate.text = string.Format("{0:g}", news.dt.ToLocalTime());
            _txtNews.text = news.message;
            _textHeadline.text = news.title;
        }

        public override string GetTitle()
        {
            return Models.i18n.Get("news");
        }
    }
}
