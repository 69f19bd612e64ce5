/*
 * Serializable pairing of a name with one EffectManager and a Vector3 position offset.
 */
using System;
using UnityEngine;

namespace TextFx.LegacyContent.Demo
{
    [Serializable]
	public class SceneEffectData
	{
		public string m_name;
		public EffectManager m_effect_sync;
		public Vector3 m_position_offset;
	}
}
