/*
 * An attribute carrying a struct name and an optional target type, exposed through read-only
 * properties.
 */
namespace easy {

	public class JSONStructAttribute : System.Attribute {

		private string sName;
		private System.Type cTarget;

		public JSONStructAttribute(string structName) {
			sName=structName;
		}

		public JSONStructAttribute(string structName, System.Type target):this(structName) {
			cTarget=target;
		}
		
		public string Name {
			get { return sName; }
		}
		
		/// <summary>
		/// Null when the one-argument constructor was used.
		/// </summary>
		public System.Type Target {
			get { return cTarget; }
		}

		public override string ToString () {
			return string.Format ("[JSONStructAttribute: Name={0}, Target={1}]", Name, Target);
		}

	}

}
