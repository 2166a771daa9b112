using UnityEngine;

/// <summary>
/// The dialogs GUIBase opens and closes by id, found by the name of their object. z places each
/// dialog in front of the one below it; canClose puts it in the close order.
/// </summary>
public class GUISettings
{
	public enum DialogId {
		Settings,
		Credits,
		BuyAdFree
	}

	public struct Dialog
	{
		public DialogId id;
		public float z;
		public bool canClose;

		public Dialog( DialogId id, float z, bool canClose )
		{
			this.id = id;
			this.z = z;
			this.canClose = canClose;
		}
	}

	private static readonly Dialog[] dialogs = {
		new Dialog( DialogId.Settings, -2f, true ),
		new Dialog( DialogId.Credits, -3f, true ),
		new Dialog( DialogId.BuyAdFree, -4f, true )
	};

	private static readonly string[] names = { "SettingsDialog", "CreditsDialog", "BuyAdFreeDialog" };

	public static bool GetDialogInfo( string name, out Dialog dialog )
	{
		int i = System.Array.IndexOf( names, name );
		dialog = i < 0 ? new Dialog() : dialogs[i];
		return i >= 0;
	}
}
