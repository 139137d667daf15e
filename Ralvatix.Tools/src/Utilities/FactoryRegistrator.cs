using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.Utilities
{
	/// <summary>
	/// Generalized class that provides an indexed dictionary for <see cref="FactoryMethod"/>
	/// methods. Items are sorted by <see cref="Guid"/>.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This class helps to avoid similar implementations of <see cref="FactoryMethod"/> methods.
	/// </para>
	/// </remarks>
	/// <typeparam name="T">Generalized type.</typeparam>
	public sealed class FactoryRegistrator<T>
	{
		//FXCOP: FactoryRegistrator.FactoryMethod
		/// <summary>
		/// Alias to a method, that creates <i>TDerived</i> for
		/// some <i>T</i> object.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This delegate can points to static method
		/// of the registered class.
		/// It this allows to store <see cref="FactoryMethod"/>
		/// for any <typeparamref name="T"/> without
		/// any objects creation (memory is reserved only
		/// for pointer to a method).
		/// </para>
		/// </remarks>
		public delegate T FactoryMethod();

		/// <summary>
		/// Registration is keyed by Guid, and a second registration under the same id replaces the
		/// first.
		/// </summary>
		private readonly Dictionary<Guid, FactoryMethod> m_fabrics = new Dictionary<Guid, FactoryMethod>(10);

		//FXCOP: FactoryRegistrator.FactoryIds
		/// <summary>
		/// Gets a list of ids of all registered classes.
		/// </summary>
		/// <value>A list of ids of all registered classes.</value>
		public IEnumerator<Guid> FabricIds => m_fabrics.Keys.GetEnumerator();

		//FXCOP: FactoryRegistrator.Register
		/// <summary>
		/// Registers <see cref="FactoryMethod"/> with a specified identificator.
		/// </summary>
		/// <param name="id">Identifier of a class which creates.</param>
		/// <param name="factoryMethod"><see cref="FactoryMethod"/> of the specified class.</param>
		public void Register(Guid id, FactoryMethod factoryMethod)
		{
			m_fabrics[id] = factoryMethod;
		}

		//FXCOP: FactoryRegistrator.Register
		/// <summary>
		/// Registers <see cref="FactoryMethod"/> with a name of the class
		/// as an identifier.
		/// </summary>
		/// <typeparam name="TRegister">Type of factory.</typeparam>
		/// <param name="factoryMethod"><see cref="FactoryMethod"/>
		/// of the specified class.</param>
		public void Register<TRegister>(FactoryMethod factoryMethod)
		{
			// Type.GUID is the type's GuidAttribute value, or a generated one when there is none,
			// so the key matches GetType().GUID in ExpandList.
			m_fabrics[typeof(TRegister).GUID] = factoryMethod;
		}

		//FXCOP: FactoryRegistrator.TryCreate
		/// <summary>
		/// Tries to create a <typeparamref name="T"/> object calling some
		/// registered <see cref="FactoryMethod"/> with the specified identificator.
		/// </summary>
		/// <param name="id">Identifier of the required <see cref="FactoryMethod"/>.</param>
		/// <returns>
		/// <typeparamref name="T"/> If there is no <see cref="FactoryMethod"/> with
		/// the specified identificator then returns <c>null</c>.
		/// </returns>
		public T TryCreate(Guid id)
		{
			// For a reference T, an unknown id yields null; for a value type it yields the default
			// value.
			if (!m_fabrics.TryGetValue(id, out FactoryMethod method)){ return default(T); }
			return method();
		}

		//FXCOP: FactoryRegistrator.ExpandList
		/// <summary>
		/// Expands a list of <typeparamref name="T"/> objects with objects that are
		/// created by registered <see cref="FactoryMethod"/> methods. Expanding
		/// is maked that not duplicate <see cref="FactoryMethod"/> methods.
		/// </summary>
		/// <param name="objects">List of <see cref="FactoryMethod"/> methods.</param>
		public void ExpandList(IList<T> objects)
		{
			foreach (KeyValuePair<Guid, FactoryMethod> pair in m_fabrics)
			{
				bool exist = false;
				foreach (T objIter in objects)
				{
					// A factory is skipped when the list already holds an object whose runtime
					// type GUID equals its key, so an entry registered under an unrelated Guid is
					// added on every call.
					if (objIter.GetType().GUID == pair.Key)
					{
						exist = true;
						break;
					}
				}

				// New objects are added while iterating the factories, not the list, so growing
				// the list is allowed; a null in the list throws at GetType.
				if (!exist){ objects.Add(pair.Value()); }
			}
		}
	}

	//FXCOP: FactoryRegistrator<T, U>
	/// <summary>
	/// Generalized class that provides an indexed dictionary for <see cref="FactoryMethod"/>
	/// methods. Items are sorted by <see cref="Guid"/>.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This class helps to avoid similar implementations of <see cref="FactoryMethod"/> methods.
	/// </para>
	/// </remarks>
	/// <typeparam name="TObjectType">Generalized type.</typeparam>
	/// <typeparam name="TParameterType">Generalized type of parameter.</typeparam>
	public sealed class FactoryRegistrator<TObjectType, TParameterType>
	{
		//FXCOP: FactoryRegistrator.FactoryMethod
		/// <summary>
		/// Alias to a method, that creates <i>TDerived</i> for
		/// some <i>T</i> object.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This delegate can points to static method
		/// of the registered class.
		/// It this allows to store <see cref="FactoryMethod"/>
		/// for any <typeparamref name="TObjectType"/> without
		/// any objects creation (memory is reserved only
		/// for pointer to a method).
		/// </para>
		/// </remarks>
		public delegate TObjectType FactoryMethod(TParameterType parameter);

		private readonly Dictionary<Guid, FactoryMethod> m_fabrics = new Dictionary<Guid, FactoryMethod>(10);

		/// <summary>
		/// Gets a list of ids of all registered classes.
		/// </summary>
		/// <value>A list of ids of all registered classes.</value>
		public IEnumerator<Guid> FabricIds => m_fabrics.Keys.GetEnumerator();

		/// <summary>
		/// Registers <see cref="FactoryMethod"/> with a specified identificator.
		/// </summary>
		/// <param name="id">Identifier of a class which creates.</param>
		/// <param name="factoryMethod"><see cref="FactoryMethod"/> of the specified class.</param>
		public void Register(Guid id, FactoryMethod factoryMethod)
		{
			m_fabrics[id] = factoryMethod;
		}

		/// <summary>
		/// Registers <see cref="FactoryMethod"/> with a name of the class
		/// as an identifier.
		/// </summary>
		/// <typeparam name="TRegister">Type of factory.</typeparam>
		/// <param name="factoryMethod"><see cref="FactoryMethod"/>
		/// of the specified class.</param>
		public void Register<TRegister>(FactoryMethod factoryMethod)
		{
			// This uses the same keying as Register<TRegister> in the single-type registrator, so
			// ExpandList matches objects by runtime type GUID.
			m_fabrics[typeof(TRegister).GUID] = factoryMethod;
		}

		/// <summary>
		/// Tries to create a <typeparamref name="TObjectType"/> object calling some
		/// registered <see cref="FactoryMethod"/> with the specified identificator.
		/// </summary>
		/// <param name="id">Identifier of the required <see cref="FactoryMethod"/>.</param>
		/// <param name="parameter">Parameter for the given method.</param>
		/// <returns>
		/// <typeparamref name="TObjectType"/> If there is no <see cref="FactoryMethod"/> with
		/// the specified identificator then returns <c>null</c>.
		/// </returns>
		public TObjectType TryCreate(Guid id, TParameterType parameter)
		{
			if (!m_fabrics.TryGetValue(id, out FactoryMethod method)){ return default(TObjectType); }
			return method(parameter);
		}

		/// <summary>
		/// Expands a list of <typeparamref name="TObjectType"/> objects with objects that are
		/// created by registered <see cref="FactoryMethod"/> methods. Expanding
		/// is maked that not duplicate <see cref="FactoryMethod"/> methods.
		/// </summary>
		/// <param name="objects">List of <see cref="FactoryMethod"/> methods.</param>
		/// <param name="parameter">Parameter for the given method.</param>
		public void ExpandList(IList<TObjectType> objects, TParameterType parameter)
		{
			foreach (KeyValuePair<Guid, FactoryMethod> pair in m_fabrics)
			{
				bool exist = false;
				foreach (TObjectType objIter in objects)
				{
					if (objIter.GetType().GUID == pair.Key)
					{
						exist = true;
						break;
					}
				}

				// Each missing factory is called with the same shared parameter.
				if (!exist){ objects.Add(pair.Value(parameter)); }
			}
		}
	}
}
