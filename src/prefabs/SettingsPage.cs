/*
 * Settings page whose only behavior is a title read from the localized "settings" text.
 */
using UnityEngine;
using scene.ui;
using prefabs;
using scene.audio;
using mercApp.core;
using mercApp.models;

using mercApp.models.types;
namespace prefabs
{
	public class SettingsPage : Page 
	{

        public override string GetTitle()
        {
            return Models.i18n.Get ("settings");
        }

	}
}
