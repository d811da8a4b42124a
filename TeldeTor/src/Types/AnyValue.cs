using System;
using System.Collections.Generic;

using TeldeTor.Asn;

namespace TeldeTor.Types
{
	/// <summary>
	/// CLS for encoding and decoding of various object property types.
	/// </summary>
	/// <remarks>
	/// BACnet Standard clauses: 15.1, 15.2, 15.3, 15.5, 15.6, 15.7, 15.8, 15.10,
	/// 15.11, 15.12, Annex F.
	/// </remarks>
	public abstract class AnyValue : IAsnSerializable
	{
		/// <summary>
		/// Get the value in the object as a specified type.
		/// </summary>
		/// <exception cref="InvalidCastException">The dynamic type of the object is neither <paramref name="type"/>
		///  nor a subtype thereof.</exception>
		public abstract object Get(Type type);

		/// <summary>
		/// Get the value in the object as a specified type.
		/// </summary>
		/// <exception cref="InvalidCastException">The dynamic type of the object is neither <typeparamref name="T"/>
		/// nor a subtype thereof.</exception>
		public abstract T Get<T>();

		/// <summary>
		/// Given an IEnumerable against whose static type <paramref name="action"/> is invocable, invoke
		/// <paramref name="action"/> for each element of the IEnumerable.
		/// </summary>
		/// <exception cref="InvalidCastException">The type of the embedded value is not
		/// IEnumerable&lt;<typeparamref name="T"/>&gt;.</exception>
		public abstract void ForEach<T>(Action<T> action);

		/// <summary>
		/// Write the value to an <see cref="AsnEncoder"/>.
		/// </summary>
		public abstract void AsnSerialize(AsnEncoder encoder);

		/// <summary>
		/// Construct an AnyValue object.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is null.</exception>
		/// <exception cref="InvalidOperationException">The type of <paramref name="value"/> is not serializable
		/// with the ASN.1 builder.</exception>
		public static AnyValue New(object value)
		{
			// The encoder is looked up from the runtime type of value.
			return new Value(value);
		}

		/// <summary>
		/// Construct an AnyValue object from an object of a known type.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is null.</exception>
		/// <exception cref="InvalidOperationException">The type of <paramref name="value"/> is not serializable
		/// with the ASN.1 builder.</exception>
		public static AnyValue New<T>(T value)
		{
			// The encoder is looked up once for each T and shared by all instances.
			return new Value<T>(value);
		}

		/// <summary>
		/// Return the dynamic type of the object.
		/// </summary>
		public virtual Type GetValueType()
		{
			// The base class reports no type; the nested classes override this.
			return null;
		}

		/// <summary>
		/// Do not inherit from AnyValue; inherit from one of its nested classes instead.
		/// </summary>
		protected AnyValue() { }
		
		#region Nested classes
		private class Value : AnyValue
		{
			private readonly object value;
			private readonly Action<AsnEncoder, object> write; 

			public Value(object value)
			{
				if (value == null)
					throw new ArgumentNullException("value");

				this.value = value;
				this.write = AsnEncoder.GetObjectEncoder(value.GetType());
			}

			public override Type GetValueType()
			{
				return value.GetType();
			}

			public override object Get(Type type)
			{
				if (type == null)
					throw new ArgumentNullException("type");

				// The check uses the runtime type, so a stored subclass can be read back as its
				// base type.
				if (!type.IsAssignableFrom(this.value.GetType()))
					throw new InvalidCastException();

				return this.value;
			}

			public override T Get<T>()
			{
				if (!typeof(T).IsAssignableFrom(this.value.GetType()))
					throw new InvalidCastException();

				return (T)this.value;
			}

			public override string ToString()
			{
				return this.value.ToString();
			}

			public override void AsnSerialize(AsnEncoder encoder)
			{
				this.write(encoder, this.value);
			}

			public override void ForEach<T>(Action<T> action)
			{
				// Throws unless the stored value implements IEnumerable of T; a null action fails
				// on the first element.
				var asT = this.value as IEnumerable<T>;
				if (asT == null)
					throw new InvalidCastException();

				foreach (var x in asT)
					action(x);
			}
		}

		private class Value<T> : AnyValue
		{
			private readonly T value;
			/// <summary>
			/// Static per closed generic type, so every Value of the same T shares one encoder.
			/// </summary>
			private static readonly Action<AsnEncoder, T> write = AsnEncoder.GetObjectEncoder<T>();

			public Value(T value)
			{
				// For a value-type T this check never throws.
				if (value == null)
					throw new ArgumentNullException("value");

				this.value = value;
			}

			public override Type GetValueType()
			{
				return typeof(T);
			}

			public override object Get(Type type)
			{
				if (type == null)
					throw new ArgumentNullException("type");

				// The check uses the static T, not the runtime type, so a subclass stored as its
				// base type cannot be read as the subclass.
				if (!type.IsAssignableFrom(typeof(T)))
					throw new InvalidCastException();

				return value;
			}

			public override TResult Get<TResult>()
			{
				if (!typeof(TResult).IsAssignableFrom(typeof(T)))
					throw new InvalidCastException();

				// Boxing through object allows the generic cast once assignability has been
				// confirmed.
				return (TResult)(object)value;
			}

			public override string ToString()
			{
				return this.value.ToString();
			}

			public override void AsnSerialize(AsnEncoder encoder)
			{
				write(encoder, this.value);
			}

			public override void ForEach<E>(Action<E> action)
			{
				var asE = this.value as IEnumerable<E>;
				if (asE == null)
					throw new InvalidCastException();

				foreach (var x in asE)
					action(x);
			}
		}
		#endregion
	}
}
