/*
 * Declares the delegate types for writing values to a JsonWriter and converting imported values,
 * in generic and object-typed forms, plus a wrapper factory and per-member metadata.
 */
using System;
using System.Reflection;

namespace LitJson
{
	//--------------------------------------------------

		public delegate void ExporterFunc<T> (T obj, JsonWriter writer);
		public delegate TValue ImporterFunc<TJson,TValue> (TJson input);
		delegate void ExporterFunc (object obj, JsonWriter writer);
		delegate object ImporterFunc (object input);

	//--------------------------------------------------
	public delegate IJsonWrapper WrapperFactory ();

	//--------------------------------------------------
	enum Condition {

		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}
	//--------------------------------------------------
	struct PropertyMetadata {

		/// <summary>
		/// Info, IsField and Type together describe one member found through reflection.
		/// </summary>
		public MemberInfo Info;
		public bool       IsField;
		public Type       Type;
	}
	//--------------------------------------------------
}
