/*
 * Attribute that stores, for a serialized field or property, the name of another property, a value
 * to compare it with and a DisablingType; the class only holds these values and does no comparison
 * itself.
 */
using System;
using UnityEngine;

namespace MinoLor
{
	/// <summary>
	/// AllowMultiple lets one field carry several of these conditions.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
	public class ShowIfAttribute : PropertyAttribute
    {
        public enum DisablingType
        {
            ReadOnly = 2,
            DontDraw = 3
        }

        public string comparedPropertyName { get; private set; }
        public object comparedValue { get; private set; }
        public DisablingType disablingType { get; private set; }

		/// <summary>
		/// DontDraw is used when no disabling type is given.
		/// </summary>
		public ShowIfAttribute(string comparedPropertyName, object comparedValue, DisablingType disablingType=DisablingType.DontDraw)
        {
            this.comparedPropertyName = comparedPropertyName;
            this.comparedValue = comparedValue;
            this.disablingType = disablingType;
        }
    }
}
