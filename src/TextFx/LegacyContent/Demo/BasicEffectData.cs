/*
 * Serializable pairing of a name with two EffectManager references, for demo use.
 */
using System;
using UnityEngine;

namespace TextFx.LegacyContent.Demo
{
    [Serializable]
	public class BasicEffectData
	{
		public string m_name;
		public EffectManager m_effect_sync;
		public EffectManager m_effect_random;
	}
}
