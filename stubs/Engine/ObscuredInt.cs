// Stand-in for CodeStage Anti-Cheat's ObscuredInt: an int kept XORed with a random key in memory.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes {
	public struct ObscuredInt {
		readonly int key, hidden;

		ObscuredInt(int value) {
			key = Random.Shared.Next();
			hidden = value ^ key;
		}

		public static implicit operator ObscuredInt(int value) {
			return new ObscuredInt(value);
		}

		public static implicit operator int(ObscuredInt value) {
			return value.hidden ^ value.key;
		}

		public override string ToString() {
			return ((int)this).ToString();
		}
	}
}
