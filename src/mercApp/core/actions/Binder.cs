/*
 * Resolves serialized type names through a fixed dictionary, ignoring the assembly name. A name
 * not in the dictionary makes the lookup throw KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace mercApp.core.actions {

	public class Binder : SerializationBinder {

		private readonly Dictionary<string, Type> _mappings;
		
		public Binder() : this(new Dictionary<string, Type>()) {}

		public Binder(Dictionary<string, Type> mappings) {
			_mappings = mappings;
		}

		public override Type BindToType(string assemblyName, string typeName) {
			return _mappings[typeName];
		}

	}

}
