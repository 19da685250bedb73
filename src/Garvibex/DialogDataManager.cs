/*
 * Singleton dialog table that picks a random line for a dialog type.
 */
using PelviRio;
using System;
using System.Collections.Generic;

namespace Garvibex
{

	public class DialogDataManager : GameDataBase < DialogData >
	{
		private DialogDataManager ()
		{
		}

		private static DialogDataManager m_Instance = new DialogDataManager ();

		/// <summary>
		/// The type's int value is the row id. A missing row gives empty lists, and a random index
		/// that is not below the count leaves both fields empty. The sound is set only when the
		/// sound list reaches that index.
		/// </summary>
		public DialogValue RandomOne (DialogType type)
		{

			DialogValue mValue = new DialogValue ();
			DialogData data = GetSafeData ((int)type);

			List < int > dialogs = data.DialogString;

			int randomIndex = MathUtility.GetIntRandom (dialogs.Count, 0);
			if (randomIndex < dialogs.Count) {
				mValue.Dialog = GameUtility.GetString (dialogs [randomIndex]);
				if (randomIndex < data.DialogSound.Count) {
					mValue.Sound = data.DialogSound [randomIndex];
				}
			}
            
			return mValue;
		}

		public static DialogDataManager Instance {
			get {
				return m_Instance;
			}
		}

	}
}
