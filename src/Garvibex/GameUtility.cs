/*
 * Static helpers used across the game: searching and clearing Unity GameObject hierarchies,
 * building asset paths, MD5 hashing, parsing comma-separated asset manifest text, working out
 * attack values from skill and equipment data, comparing dates and formatting times, weighted
 * random drops, localized strings and image names, and loading sprites from image files. The class
 * has no fields of its own. Most methods hand work to shared singletons such as AssetManager,
 * UserDataManager, StringDataManager and the level, skill and sprite managers, so those must
 * already be available. The language setting feeds image naming: NullIconStr and
 * GetLocalizeImageName read GetLanguageType, which uses GetSystemLanguage until user data has
 * initialized.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Garvibex.UI;
using System.IO;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Text;
using PelviRio;

namespace Garvibex
{
	public class GameUtility
	{
		public  static int CoinItemId { get { return 90001; } }

		public  static int CashItemId { get { return 90002; } }

		public  static int EnergyItemId { get { return 90003; } }

		public  static int SmEnergyItem { get { return 90004; } }

		public  static int MuEnergyItem { get { return 90005; } }

		public  static int BigEnergyItem { get { return 90006; } }

		public static int DivCashItemId{ get { return 90012; } }

		public static int SweepItemId{ get { return 90009; } }

		public static int DiamondItemId{ get { return 90031; } }

		public static int DemoLevelID{ get { return 150000;} }

		public static int MaxScore{ get { return 1137562; } }

		public static string NewMaskButtonFx{ get { return "FX_ButtonRotate"; } }

		/// <summary>
		/// Resolved on every read, so the name follows the current language.
		/// </summary>
		public static string NullIconStr{ get { return GetLocalizeImageName ("icon_Null"); } }

		#region FindChild

		/// <summary>
		/// Finds the child by tag, find in the first layer of transform
		/// </summary>
		/// <returns>The child by tag.</returns>
		/// <param name="obj">Object.</param>
		/// <param name="tag">Tag.</param>
		public static GameObject FindChildByTag (GameObject obj, string tag)
		{
			// Only the direct children of obj are checked, in sibling order. obj itself is not
			// tested, and null is returned when no child has the tag.
			GameObject resultobj = null;
			foreach (Transform child in obj.transform) {
				if (child.CompareTag (tag)) {
					resultobj = child.gameObject;
					break;
				}
			}
			return resultobj;
		}

		public static GameObject FindAllChildByTag (GameObject obj, string tag)
		{
			GameObject resultobj = null;
			// GetComponentsInChildren includes obj itself. With no includeInactive argument it
			// also skips inactive objects. The first match in the returned order wins.
			Transform[] trans = obj.GetComponentsInChildren<Transform> ();
			foreach (Transform child in trans) {
				if (child.CompareTag (tag)) {
					resultobj = child.gameObject;
					break;
				}
			}
			return resultobj;
		}

		public static List<GameObject> FindAllChildrenByTag (GameObject obj, string tag)
		{
			// Same search as FindAllChildByTag, but every match is kept. When nothing matches the
			// result is an empty list, not null.
			List<GameObject> result = new List<GameObject> ();
			Transform[] trans = obj.GetComponentsInChildren<Transform> ();
			foreach (Transform child in trans) {
				if (child.CompareTag (tag)) {
					result.Add (child.gameObject);
				}
			}
			return result;
		}

		/// <summary>
		/// find all child transforms let itself included
		/// </summary>
		/// <returns>The all child by name.</returns>
		/// <param name="obj">Object.</param>
		/// <param name="name">Name.</param>
		public static GameObject FindAllChildByName (GameObject obj, string name)
		{
			GameObject resultobj = null;

			// obj itself is included and only active objects are reached, so a disabled descendant
			// with this name is not found. AddNewMask and AddFirstOpenFx use this to detect an
			// existing marker.
			Transform[] trans = obj.GetComponentsInChildren<Transform>();
			foreach(Transform child in trans){
				if (child.name == name) {
					resultobj = child.gameObject;
					break;
				}
			}

			return resultobj;
		}
		/// <summary>
		/// Finds the first level child by name.
		/// </summary>
		/// <returns>The child by name.</returns>
		/// <param name="obj">Object.</param>
		/// <param name="name">Name.</param>
		public static GameObject FindChildByName (GameObject obj, string name)
		{
			// Exact, case-sensitive name match among direct children only.
			GameObject resultobj = null;
			foreach (Transform child in obj.transform) {
				if (child.name == name) {
					resultobj = child.gameObject;
					break;
				}
			}
			return resultobj;
		}

		#endregion



		/// <summary>
		/// just destroy children transform
		/// </summary>
		/// <param name="obj">Object.</param>

		public static void RemoveAllChildren (GameObject obj)
		{
			RemoveAllChildren (obj.transform);
		}

		public static void RemoveAllChildren (Transform tran)
		{
			// Unity defers Destroy to the end of the frame, so the children still appear under
			// tran until then.
			foreach (Transform child in tran) {
				GameObject.Destroy (child.gameObject);
			}
		}

		public static void DeSpawnAllChildren (GameObject obj)
		{
			DeSpawnAllChildren (obj.transform);
		}

		public static void DeSpawnAllChildren (Transform tran)
		{
			// Children are collected first so the DeSpawn calls run only after the transform's own
			// child enumeration has finished.
			List<Transform> trans = new List<Transform> ();
			foreach (Transform child in tran) {
				trans.Add (child);
			}
			foreach (Transform child in trans) {
				Singleton<AssetManager>.Instance.DeSpawn (child.gameObject);
			}
		}

		/// <summary>
		/// Sets all child object 's layer gameobject to certain layer except which with  certain tag
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="layer">Layer.</param>
		/// <param name="ignortag">Ignortag.</param>
		public static void SetGameobjectAllChildLayer (GameObject obj, int layer, string ignortag)
		{
			Transform[] objs = obj.GetComponentsInChildren<Transform> ();
			// A null or empty ignortag gives every reached transform the layer, obj included.
			// Otherwise objects with that tag keep their layer. Inactive objects are not reached.
			bool tagIsEmpty = string.IsNullOrEmpty (ignortag);
			foreach (Transform child in objs) {
				if(tagIsEmpty||!child.CompareTag(ignortag))
					child.gameObject.layer = layer;
			}
		}

		public static int GetLevelByLevelId (int levelid)
		{
			int level = 0;
			level = LevelDataManager.Instance.GetLevelIndex (levelid);
			return level;
		}

		public static void ReStartTweenInObject (GameObject obj)
		{
		}

		#region Platform

		public static string PlatformPath (string path)
		{
			string resultstr = path;

			resultstr = "file://" + resultstr;
			return resultstr;
		}

		public static string PlatformAssetDataPath (AssetSaveFolder folder, string path)
		{
			string resultstr = path;
			// Any other folder value returns path unchanged.
			if (folder == AssetSaveFolder.sandBox) {
				resultstr = PlatformPersistentDataPath (path);
			} else if (folder == AssetSaveFolder.streamingAssets) {
				resultstr = PlatformStreamDataPath (path);
			}

			return resultstr;
		}

		public static string PlatformPersistentDataPath (string path)
		{
			string resultstr = path;
			// Joins path onto the AssetManager's persistent data root with a '/'.
			resultstr = Singleton<AssetManager>.Instance.PersistentDataPath + "/" + path;
	
			return resultstr;
		}

		public static string PlatformStreamDataPath (string path)
		{
			string resultstr = path;
			// Appends '!assets/AssetBundle/android/' and the path directly onto
			// Application.dataPath.
			resultstr = Application.dataPath + "!assets/AssetBundle/android/" + path;
			return resultstr;
		}

		#endregion

		#region Md5

		public static string getMD5 (string str)
		{
			// Hashes the UTF-8 bytes of str, so the same text always gives the same digest.
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes (str);
			return getMD5 (bytes);
		}

		public static string getMD5 (byte[] bytes)
		{
			// The 16-byte hash comes back as 32 lowercase hexadecimal characters, two per byte
			// from the x2 format.
			MD5 md5 = new MD5CryptoServiceProvider ();
			byte[] resultbytes = md5.ComputeHash (bytes);
			StringBuilder sb = new StringBuilder ();
			for (int index = 0; index < resultbytes.Length; index++)
				sb.Append (resultbytes [index].ToString ("x2"));
			return sb.ToString ();
		}

		#endregion

		public static Dictionary<string,GameAssetInfo> ReadGameAssetInfoText (string text)
		{
			Dictionary<string, GameAssetInfo> result = new Dictionary<string, GameAssetInfo> ();
			// Each non-empty line is one record with comma-separated fields. Lines are split on
			// the newline character only.
			string[] lines = text.Split ("\n" [0]);
			for (int index = 0; index < lines.Length; index++) {
				if (string.IsNullOrEmpty (lines [index]))
					continue;
				
				string[] parterms = lines [index].Split ("," [0]);

				GameAssetInfo gameAssetData = new GameAssetInfo ();
				CSVUtility parse = new CSVUtility (parterms);
				// Fields are read through CSVUtility in this order: file name, version, save
				// folder (an int cast to AssetSaveFolder), save path, then the dependency list.
				gameAssetData.FileName = parse.GetString;
				gameAssetData.FileVersion = parse.GetString;
				gameAssetData.SaveFolder = (AssetSaveFolder)parse.GetInt;
				gameAssetData.SavePath = parse.GetString;
				gameAssetData.Dependencies = parse.GetStringList;
				// Entries are keyed by file name, so a later line with the same name replaces the
				// earlier entry.
				result [gameAssetData.FileName] = gameAssetData;
			}
			return result;
		}

		public static Dictionary<string,AssetbundleInfo> ReadAssetbundleInfoText (string text)
		{
			Dictionary<string, AssetbundleInfo> result = new Dictionary<string, AssetbundleInfo> ();
			string[] lines = text.Split ("\n" [0]);
			for (int index = 0; index < lines.Length; index++) {
				if (string.IsNullOrEmpty (lines [index]))
					continue;
				
				string[] parterms = lines [index].Split ("," [0]);

				AssetbundleInfo gameAssetData = new AssetbundleInfo ();
				CSVUtility parse = new CSVUtility (parterms);
				// Fields are read in this order: bundle name, version, MD5, then the size text.
				gameAssetData.AssetbundleName = parse.GetString;
				gameAssetData.Version = parse.GetString;
				gameAssetData.Md5 = parse.GetString;
				gameAssetData.lenght = parse.GetString;
				gameAssetData.AssetSize = 0;

				try {
					// A size that int.Parse rejects is logged and leaves AssetSize at 0, so one
					// bad line does not stop the whole manifest.
					gameAssetData.AssetSize = int.Parse (gameAssetData.lenght);
				} catch (Exception err) {
					GameDebug.LogError ("Parse AssetBundle Size Error, AssetName:" + gameAssetData.AssetbundleName + err.ToString());
				}
				// Same duplicate rule as above: the last line for a bundle name wins.
				result [gameAssetData.AssetbundleName] = gameAssetData;
			}
			return result;
		}

		public static Sprite GetBlockTypeSpriteName (BlockType blocktype)
		{
			// The sprite name uses the enum member name, e.g. Block_Warrior_Normal.
			string spritename = string.Format ("Block_{0}_Normal", blocktype.ToString ());
			return SpriteUtility.GetSprite (spritename);
		}

		public static Sprite GetSkillShowSpriteName (BlockType blocktype)
		{
			// Unlike GetBlockTypeSpriteName, this uses the numeric enum value, so the name has the
			// form SkillShow_<number>.
			string spritename = string.Format ("SkillShow_{0}", (int)blocktype);
			return SpriteUtility.GetSprite (spritename);
		}

		//Normal Attack
		public static int GetCharacterNormalAtkValue (GameCharacterData data)
		{
			int value = 0;
			// Damage comes from the normal skill, evaluated with the character's Attack stat. Then
			// every equipment effect of type AddNormalAtkValue is added, e.g. skill damage 120
			// with effects of 10 and 5 gives 135. Without skill data the result is 0 and equipment
			// is ignored.
			SkillData skillData = SkillDataManager.Instance.GetData (data.Data.NormalSkill);
			if (skillData != null) {
				DamageOperationArg arg = new DamageOperationArg (data.Data.Attack, 0, 0);
				value = skillData.GetSkillDamage (arg);
				ItemData equipData = data.GetEquipData ();
				if (equipData != null) {
					EquipEffect effect = equipData.GetEquipEffect ();
					for (int index = 0; index < effect.Effect.Count; index++) {
						if (effect.Effect [index].Type == EquipEffectType.AddNormalAtkValue) {
							value += effect.Effect [index].Value;
						}
					}
				}
			}
			return value;
		}

		public static int GetHeroNormalAtkValue (HeroData data)
		{
			int value = 0;
			// HeroData is passed straight to the character calculation.
			value = GetCharacterNormalAtkValue (data);
			return value;
		}
		//Skill
		public static int GetCharacterSkillAtkValue (GameCharacterData data)
		{
			int value = 0;
			// Same calculation as the normal attack, but it uses the weapon skill id and adds
			// AddSkillAtkValue effects.
			SkillData skillData = SkillDataManager.Instance.GetData (data.GetWeaponSkillId());
			if (skillData != null) {
				DamageOperationArg arg = new DamageOperationArg (data.Data.Attack, 0, 0);
				value = skillData.GetSkillDamage (arg);
				ItemData equipData = data.GetEquipData ();
				if (equipData != null) {
					EquipEffect effect = equipData.GetEquipEffect ();
					for (int index = 0; index < effect.Effect.Count; index++) {
						if (effect.Effect [index].Type == EquipEffectType.AddSkillAtkValue) {
							value += effect.Effect [index].Value;
						}
					}
				}
			}
			return value;
		}

		public static int GetHeroSkillAtkValue (HeroData data)
		{
			int value = 0;
			value = GetCharacterSkillAtkValue (data);
			return value;
		}

		#region Date

		public static bool IsDateSameDay (System.DateTime a, System.DateTime b)
		{
			bool result = false;
			// Only the calendar fields are compared, so any two times on the same date match
			// whatever their hours. No time-zone or kind conversion is done.
			if (a.Year == b.Year && a.Month == b.Month && a.Day == b.Day) {
				result = true;
			}
			return result;
		}

		public static bool IsDateBBigThanADay (System.DateTime a, System.DateTime b)
		{
			bool result = false;
			if (a.Year < b.Year || a.Month < b.Month || a.Day < b.Day) {
				result = true;
			}
			return result;
		}

		public static bool IsDateSameMonth (DateTime a,DateTime b)
		{
			bool result = false;
			// Year and month must both match; the day and time are ignored.
			if (a.Year == b.Year && a.Month == b.Month) {
				result = true;
			}
			return result;
		}

		#endregion

		public static int GetMaxStarInLevelList (List<int> levels)
		{
			// Returns 0 for an empty list or when none of the levels has stars.
			int maxstar = 0;
			for (int index = 0; index < levels.Count; index++) {
				int star = UserDataManager.Instance.UserLevelData.GetStarByLevelId (levels [index]);
				if (star > maxstar) {
					maxstar = star;
				}
			}	
			return maxstar;
		}

		public static void AddNewMask (GameObject obj,bool IsHad)
		{
			// Existence is checked by name across the active hierarchy, so calling repeatedly with
			// IsHad true still adds only one mask.
			GameObject objmask = GameUtility.FindAllChildByName(obj,"_NewMask");
			if (IsHad) {
				if (objmask == null) {
					GameObject subobj = Singleton<AssetManager>.Instance.LoadInstance ("_NewMask");
					if (subobj != null) {
						// The mask goes under a direct child tagged NewMaskPos when there is one,
						// otherwise directly under obj.
						GameObject maskpos = GameUtility.FindChildByTag (obj, "NewMaskPos");
						float size = 1f;
						if (maskpos != null) {
							subobj.transform.SetParent (maskpos.transform);
							size = maskpos.transform.localScale.x;
						} else {
							subobj.transform.SetParent (obj.transform);
							size = obj.transform.localScale.x;
						}
						RectTransform trans = subobj.GetComponent<RectTransform> ();
						trans.anchoredPosition = Vector2.zero;
						// Dividing by the parent's x scale cancels that scale, e.g. a parent at
						// scale 2 gives the mask 0.5. Only the parent's own local scale is used,
						// not its ancestors'.
						trans.transform.localScale = Vector3.one/size;
					}
				}
			} else {
				if (objmask != null) {
					// Removal goes through AssetManager.DeSpawn, the same manager that loaded the
					// mask.
					Singleton<AssetManager>.Instance.DeSpawn (objmask);
				}
			}
		}

		public static void AddFirstOpenFx (GameObject obj, bool IsHad)
		{
			// Same add-once, remove-if-present pattern as AddNewMask, but obj's transform is
			// passed directly to LoadInstance.
			GameObject objmask = GameUtility.FindAllChildByName(obj,NewMaskButtonFx);
			if (IsHad) {
				if (objmask == null) {
					Singleton<AssetManager>.Instance.LoadInstance (NewMaskButtonFx, obj.transform);
				} 
			} else {
				if (objmask != null) {
					Singleton<AssetManager>.Instance.DeSpawn (objmask);
				} 
			}
		}

		//随机获取掉落物品
		public static UserItemData GetRandomItemInList (List<RandomReward> list)
		{
			UserItemData data = null;

			//计算总概率
			int total = 0;
			// Percent values act as weights and need not add up to 100.
			for (int index = 0; index < list.Count; index++) {
				total += list [index].Percent;
			}

			// The roll is matched against running sums. For weights 10, 30 and 60, a roll of 25
			// passes 10 and stops at 40, so the second entry is chosen.
			float range = MathUtility.GetFloatRandom (0, total);

			float temp = 0;
			for (int index = 0; index < list.Count; index++) {
				temp += list [index].Percent;
				// Because the test is <=, a roll equal to a running sum selects that entry. An
				// empty list leaves data null.
				if (range <= temp) {
					data = new UserItemData (list [index].ItemId, list [index].Count);
					break;
				}
			}
			return data;
		}

		public static string GetString (StringType type)
		{
			return GetString ((int)type);
		}

		public static string GetString (int id)
		{
			string result = string.Empty;
			// Text comes from StringDataManager by numeric id; the enum overload converts its
			// value to int first.
			result = StringDataManager.Instance.GetString (id);
			return result;
		}

		public static string GetString (StringType type1, StringType type2)
		{
			// The two texts are joined with no separator.
			string text = string.Format ("{0}{1}", GetString (type1), GetString (type2));
			return text;
		}

		public static string GetFormatString (StringType type, params object[] args)
		{
			// The looked-up text is used as the format pattern, so its placeholders must match
			// args.
			string text = string.Format (GetString (type), args);
			return text;
		}

		public static UserItemData GetUserItemDataByAttachment (Attachment attachment)
		{
			return new UserItemData (attachment.ItemId, attachment.Count);
		}

		public static List<UserItemData> GetUserItemDataByAttachment (List<Attachment> attachment)
		{
			List<UserItemData> datalist = new List<UserItemData> ();
			for (int index = 0; index < attachment.Count; index++) {
				// One new UserItemData per attachment, with item id and count copied and list
				// order kept.
				datalist.Add (new UserItemData (attachment [index].ItemId, attachment [index].Count));
			}
			return datalist;
		}

		public static string GetPanelAnimName (Garvibex.UI.UIPanelType type, bool isopen)
		{
			string animname = string.Empty;
			if (isopen) {
				// Animation names follow the panel enum name, as <Type>_Open or <Type>_Close.
				animname = type.ToString () + "_Open";
			} else {
				animname = type.ToString () + "_Close";
			}
			return animname;
		}

		public static void PlayGameObjectAnim (GameObject obj, float time, Callback callback = null)
		{
			obj.SetActive (true);
			// obj stays active until UnityTimer fires after time. It is then hidden, and callback
			// runs if one was given.
			Singleton<UnityTimer>.Instance.StartTimer (time, delegate {
				obj.SetActive (false);
				if(callback!=null)
					callback();
			});
		}

		public static string ShowTimeSpanString (TimeSpan time, bool showhour = false)
		{
			string formatString = string.Empty;
			bool showhours = false;
			string hour = null;
			// Hours appear when requested or when non-zero, and each part is zero-padded to two
			// digits: 1h 5m 7s gives 01:05:07, and 5m 7s gives 05:07. Hours is the TimeSpan hour
			// component, so whole days are not part of the text.
			if (showhour || (time.Hours > 0)) {
				hour = time.Hours.ToString ();
				if (time.Hours < 10) {
					hour = "0" + hour;
				}
				showhours = true;
			}

			string mem = time.Minutes.ToString ();
			if (time.Minutes < 10) {
				mem = "0" + mem;
			}

			string second = time.Seconds.ToString ();
			if (time.Seconds < 10) {
				second = "0" + second;
			}

			if (showhours) {
				formatString = string.Format ("{0}:{1}:{2}", hour, mem, second);
			} else {
				formatString = string.Format ("{0}:{1}", mem, second);
			}
			return formatString;
		}

		/// <summary>
		/// Get Social User ID from platform and standard guid
		/// </summary>
		public static string GetSocialUserId (SocialType type, string udid)
		{
			// Prefixes the udid with the social type name and an underscore.
			string userid = string.Format ("{0}_{1}", type.ToString (), udid);
			return userid;
		}

		#region utf-8

		public static string ToUrlEncode (string strCode)     //to UTF-8
		{
			StringBuilder sb = new StringBuilder();

			byte[] byStr = Encoding.UTF8.GetBytes(strCode); //default is utf-8

			// Only single ASCII letters and digits pass through. Every other UTF-8 byte, including
			// each byte of a multi-byte character, is written as % plus its hex value, e.g. a
			// space (32) becomes %20.
			Regex regKey = new Regex("^[A-Za-z0-9]+$");

			for (int i = 0; i < byStr.Length; i++)
			{
				string strBt = Convert.ToChar(byStr[i]).ToString();
				if (regKey.IsMatch(strBt))
				{
					sb.Append(strBt);
				}
				else {
					sb.Append("%" + Convert.ToString(byStr[i], 16));
				}

			}
			return sb.ToString();
		}

		#endregion

		/// <summary>
		/// set name 
		/// For Localization
		/// </summary>
		/// <returns>The localize image name.</returns>
		/// <param name="cnName">Image name.</param>
		public static string GetLocalizeImageName (string cnName)
		{
			string name = cnName;
			LanguageType type = GetLanguageType ();
			// English and traditional Chinese append _EN or _TC; any other language leaves the
			// name unchanged.
			if (type == LanguageType.EN) {
				name = name + "_EN";
			} else if (type == LanguageType.TC) {
				name = name + "_TC";
			}
			return name;
		}

		public static byte[] GetImageData (string path)
		{
			FileInfo fileinfo = new FileInfo (path);
			// A missing file logs a warning and returns an empty array, which GetSpriteFromBytes
			// turns into a null sprite.
			if (fileinfo.Exists) {
				using (FileStream fstream = File.OpenRead (path)) {
					int length = 0;
					length = (int)fstream.Length;
					byte[] tempbyte = new byte[length];
					fstream.Read (tempbyte, 0, length);
					return tempbyte;
				}
			}
			GameDebug.LogWarning ("Image not Found!,Path:" + path);
			return new byte[0];
		}

		public static Sprite GetSpriteFromBytes (byte[] bytes)
		{
			Sprite sprite = null;

			// An empty byte array gives a null sprite.
			if (bytes.Length > 0) {
				Texture2D tex2d = null;
				// For GIF data only the first decoded frame is used.
				if (UniGif.IsGif (bytes)) {
					int total;
					int aniTime;
					int loop;
					List<UniGif.GifTexture> list = UniGif.GetTextureList (bytes, out total, out aniTime, out loop, UnityEngine.FilterMode.Bilinear, TextureWrapMode.Clamp, false);
					tex2d = list [0].m_texture2d;
				} else {
					// LoadImage resizes this 2x2 texture to the image's real size.
					tex2d = new Texture2D (2, 2);
					tex2d.LoadImage (bytes);
				}
				if (tex2d != null) {
					// The sprite covers the whole texture, with its pivot at the center and 100
					// pixels per unit.
					sprite = Sprite.Create (tex2d, new Rect (0, 0, tex2d.width, tex2d.height), new Vector2 (0.5f, 0.5f), 100);
				}
			}
			return sprite;
		}

		public static Sprite GetSpriteFromPath (string path)
		{
			return GetSpriteFromBytes (GetImageData (path));
		}

		#region Language

		public static LanguageType GetSystemLanguage ()
		{
			LanguageType type = LanguageType.SC;
			type = LanguageType.TC;
			return type;
		}

		public static LanguageType GetLanguageType ()
		{
			LanguageType type = LanguageType.SC;
			// The user's saved language is used only once UserDataManager reports InitOk; before
			// that, GetSystemLanguage decides.
			if (UserDataManager.Instance.InitOk) {
				type = UserDataManager.Instance.UserInfoData.Language;
			} else {
				type = GetSystemLanguage ();
			}	
			return type;
		}

		public static string GetLanguageString ()
		{
			// Languages without a case keep the default value All.
			string languageStr = "All";
			LanguageType type = GetLanguageType ();
			switch (type) {
			case LanguageType.SC:
				languageStr = "Chinese";
				break;
			case LanguageType.EN:
				languageStr = "English";
				break;
			case LanguageType.TC:
				languageStr = "ChineseTr";
				break;
			}
			return languageStr;
		}

		#endregion

		public static int GetBlockTypeBySortType(Garvibex.UI.SortType type)
		{
			// Maps UI color sort types to block types. An unmapped sort type returns the int value
			// of BlockType.None.
			BlockType blockType = BlockType.None;
			switch (type) {
			case Garvibex.UI.SortType.Red:
				blockType = BlockType.Supporter;
				break;
			case Garvibex.UI.SortType.Black:
				blockType = BlockType.Assassin;
				break;
			case Garvibex.UI.SortType.Blue:
				blockType = BlockType.Healer;
				break;
			case Garvibex.UI.SortType.Green:
				blockType = BlockType.Warrior;
				break;
			case Garvibex.UI.SortType.White:
				blockType = BlockType.Wizard;
				break;
			case Garvibex.UI.SortType.Yellow:
				blockType = BlockType.Sniper;
				break;
			case Garvibex.UI.SortType.Mozu:
				blockType = BlockType.Black;
				break;
			}
			return (int)blockType;
		}


	}
}
