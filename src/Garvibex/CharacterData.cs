/*
 * Holds one character row: stats, skill id lists, model and profile names, default weapon and
 * equipment ids, string ids for the name and descriptions, and three sound lists. ParseCSV fills
 * everything in column order. The Get...Sound methods pick one entry from their list. BlockType is
 * derived from the default weapon's item record through ItemDataManager.
 */
using UnityEngine;
using System.Collections.Generic;
using Garvibex;

namespace Garvibex{
public class CharacterData : CSVData
{
	public CharacterData ()
	{
	}

	int m_Name;
	public string Name {
		get {
			return GameUtility.GetString (m_Name);
		}		
	}

	int m_Hp;
	public int Hp {
		get {
			return m_Hp;
		}
	}

	int m_Attack;
	public int Attack {
		get {
			return m_Attack;
		}
	}

	int m_NormalSkill;
	public int NormalSkill {
		get {
			return m_NormalSkill;
		}
	}

	/// <summary>
	/// The list fields start empty, so a record that GetSafeData creates with no row behind it
	/// yields empty lists rather than null.
	/// </summary>
	List < int > m_PassiveSkill = new List < int > ();
	public List < int > PassiveSkill {
		get {
			return m_PassiveSkill;
		}
	}

	List < int > m_ActiveSkill = new List < int > ();
	public List < int > ActiveSkill {
		get {
			return m_ActiveSkill;
		}
	}

	int m_ModelId;
	public int ModelId {
		get {
			return m_ModelId;
		}
	}

	string m_profileName;
	public string ProfileName {
		get {
			return m_profileName;
		}
	}

	bool m_IsHero;
	public bool IsHero {
		get {
			return m_IsHero;
		}
	}

	int m_DefaultWeapon;
	public int DefaultWeapon {
		get {
			return m_DefaultWeapon;
		}
	}

	int m_DefaultEquip;
	public int DefaultEquip {
		get {
			return m_DefaultEquip;
		}
	}

	int m_CharDes;
	public string CharDes {
		get {
			return GameUtility.GetString (m_CharDes);
		}
	}

	int m_CharAtkDes;
	public string CharAtkDes {
		get {
			return GameUtility.GetString (m_CharAtkDes);
		}
	}

	List < string > m_OnBattleSound = new List < string > ();
	public List < string > OnBattleSound {
		get {
			return m_OnBattleSound;
		}
	}
	List < string > m_IdleSound = new List < string > ();
	public List < string > IdleSound {
		get {
			return m_IdleSound;
		}
	}

	List < string > m_AttackSound = new List < string > ();
	public List < string > AttackSound {
		get {
			return m_AttackSound;
		}
	}
    

	/// <summary>
	/// Makes seventeen reads in a fixed order, Id first, and reordering any line shifts every later
	/// field onto the wrong column. It always returns true.
	/// </summary>
	public override bool ParseCSV (string[] ItemData)
	{
		bool ret = true;

		CSVUtility csvUtil = new CSVUtility (ItemData);
		m_Id = csvUtil.GetInt;
		m_Name = csvUtil.GetInt;
		m_Hp = csvUtil.GetInt;
		m_Attack = csvUtil.GetInt;
		m_NormalSkill = csvUtil.GetInt;
		m_PassiveSkill = csvUtil.GetIntList;
		m_ActiveSkill = csvUtil.GetIntList;
		m_ModelId = csvUtil.GetInt;
		m_profileName = csvUtil.GetString;
		m_IsHero = csvUtil.GetBool;
		m_DefaultWeapon = csvUtil.GetInt;
		m_DefaultEquip = csvUtil.GetInt;
		m_CharDes = csvUtil.GetInt;
		m_CharAtkDes = csvUtil.GetInt;
		m_OnBattleSound = csvUtil.GetStringList;
		m_IdleSound = csvUtil.GetStringList;
		m_AttackSound = csvUtil.GetStringList;

		return ret;
	}

	/// <summary>
	/// An empty list gives an empty string, and a single entry is returned without drawing a random
	/// number. With more entries a random index is drawn and used only if it is below Count.
	/// GetIdleSound and GetAttackSound follow the same steps.
	/// </summary>
	public string GetOnBattleSound ()
	{
		string sound = string.Empty;
		if (m_OnBattleSound.Count == 1) {
			sound = m_OnBattleSound [0];
		} else if (m_OnBattleSound.Count > 1) {
			int index = MathUtility.GetIntRandom (m_OnBattleSound.Count, 0);
			if (index < m_OnBattleSound.Count) {
				sound = m_OnBattleSound [index];
			}
		}
		return sound;
	}

	public string GetIdleSound ()
	{
		string sound = string.Empty;
		if (m_IdleSound.Count == 1) {
			sound = m_IdleSound [0];
		} else if (m_IdleSound.Count > 1) {
			int index = MathUtility.GetIntRandom (m_IdleSound.Count, 0);
			if (index < m_IdleSound.Count) {
				sound = m_IdleSound [index];
			}
		}
		return sound;
	}

	public string GetAttackSound ()
	{
		string sound = string.Empty;
		if (m_AttackSound.Count == 1) {
			sound = m_AttackSound [0];
		} else if (m_AttackSound.Count > 1) {
			int index = MathUtility.GetIntRandom (m_AttackSound.Count, 0);
			if (index < m_AttackSound.Count) {
				sound = m_AttackSound [index];
			}
		}
		return sound;
	}

	/// <summary>
	/// The default weapon is looked up with GetSafeData, so an unknown weapon id still yields an
	/// item object rather than null before GetWeaponEffect is called.
	/// </summary>
	public BlockType BlockType
	{
		get{
			ItemData Data = ItemDataManager.Instance.GetSafeData(m_DefaultWeapon);
            return Data.GetWeaponEffect().BlockType;
		}
	}
}
}
