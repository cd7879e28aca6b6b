using System.Collections.Generic;

namespace ZaldeNix {
	/// <summary>
	/// A reverb preset: the value of the reverb preset setting, and its name.
	/// </summary>
	public class Reverb {
		public static readonly List<Reverb> sPredefinedReverbs = new List<Reverb> {
			new Reverb(0, "Room"),
			new Reverb(1, "Studio"),
			new Reverb(2, "Club"),
			new Reverb(3, "Hall"),
			new Reverb(4, "Arena"),
			new Reverb(5, "Cathedral"),
		};

		public Reverb(int id, string name) {
			Id = id;
			Name = name;
		}

		public int Id { get; private set; }
		public string Name { get; private set; }

		public override string ToString() {
			return Name;
		}

		/// <summary>
		/// The predefined reverb with this id, or null.
		/// </summary>
		internal static Reverb Find(int id) {
			return sPredefinedReverbs.Find(r => r.Id == id);
		}
	}
}
