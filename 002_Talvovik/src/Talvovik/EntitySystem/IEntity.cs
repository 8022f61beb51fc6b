/*
 * Declares an entity tree node with two halves. Children are read by index, by name or, in the
 * generic FindChild, as a collection, and are changed with Atach and Deatach. Components are added
 * by generic type or by an explicit Type, and are read or removed by generic type or by a
 * type-name string. ChildsChanged and ComponentChanged report changes to each half.
 */
using System;
using System.Collections.Generic;

namespace Talvovik.EntitySystem
{
	/// <summary>
	/// A node of the entity tree: a name, a parent, children and components keyed by type name.
	/// </summary>
	public interface IEntity
	{
		event EventHandler<ChildChangedEventArgs> ChildsChanged;
		event EventHandler<ComponentChangedEventArgs> ComponentChanged;

		String Name { get; }
		Guid ID { get; }
		IEntity Parent { get; set; }
		IEntity[] Childs { get; }
		int childCount { get; }
		IEntity GetChild(int index);
		IEntity FindChild(String name);
		ICollection<IEntity> FindChild<T>() where T : IEntityComponent;
		void Atach(IEntity child);
		void Deatach(IEntity child);

		String[] ComponentsTypes { get; }
		T Add<T>(T component) where T : IEntityComponent;
		IEntityComponent Add(Type t, IEntityComponent component);
		bool Contains<T>() where T : IEntityComponent;
		bool Contains(String type);
		T Get<T>() where T : IEntityComponent;
		IEntityComponent Get(String type);
		bool Remove<T>() where T : IEntityComponent;
		bool Remove(Type type);
		bool Remove(String type);
	}
}
