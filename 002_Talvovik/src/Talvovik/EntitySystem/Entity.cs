using System;
using System.Collections.Generic;

namespace Talvovik.EntitySystem
{	
	/// <summary>
	/// Class Base that represents a Game Entity
	/// </summary>
	public class Entity : IEntity
	{ 				
		/// <summary>
		/// Human readable name of the entity
		/// </summary>
		private String 	name;

		/// <summary>
		/// Unique identifier of the Entity
		/// </summary>
		private Guid	id;

		// Hierarchy
		/// <summary>
		/// The parent of this entity
		/// </summary>
		private IEntity parent;

		/// <summary>
		/// The list of all the children of this entity
		/// </summary>
		private List<IEntity> childs;

		/// <summary>
		/// The child index.
		/// 
		/// I'm not choosing a Dictionary since by default you can have for example
		/// TWO players childs of a single camp. If they differ in name, no problem
		/// If catched by a type, then no problem also
		/// </summary>
		private IEntityIndex 	childsIndex;

		/// <summary>
		/// The components index.
		/// Here I can use the Dictionary since a component type is unique per entity.
		/// </summary>
		private Dictionary<String, IEntityComponent> componentsIndex;

		/// <summary>
		/// Children get two lookups: one by name and one by component type.
		/// </summary>
		public Entity(String name)
		{
			this.name			= name;
			// Each instance gets a new Guid; names need not be unique.
			this.id				= Guid.NewGuid();
			this.childs			= new List<IEntity>();
			CompositeIndex index= new CompositeIndex();
			index.AddIndex( typeof(String).Name, new IndexByString() );
			index.AddIndex( typeof(IEntityComponent).GetType().Name, new IndexByComponent() );
			this.childsIndex	= index;
			this.componentsIndex	= new Dictionary<String, IEntityComponent>();
		}


		#region Events

		public event EventHandler<ParentChangedEventArgs>				ParentChanged;
		public event EventHandler<ChildChangedEventArgs>				ChildsChanged;
		public event EventHandler<ComponentChangedEventArgs>			ComponentChanged;
		#endregion

		#region Public properties

		/// <summary>
		/// Gets the name of the entity.
		/// </summary>
		/// <value>The name.</value>
		public String Name	{ get{ return this.name;}	}

		/// <summary>
		/// Gets the ID of the entity
		/// </summary>
		/// <value>The ID.</value>
		public Guid ID	{ get{ return this.id;	} }

		/// <summary>
		/// Gets or sets the parent of this entity
		/// </summary>
		/// <value>The parent.</value>
		public IEntity Parent	{
			get{
				return this.parent;
			}

			// The field is assigned before Atach. Atach sets child.Parent back to this, and
			// because the value then equals the field, that inner call does nothing.
			set{
				if (value != this.parent)
				{
					IEntity oldParent = this.parent;
					this.parent = value;

					if (this.parent != null) {
						this.parent.Atach (this);
					}

					// The old parent is detached after the new one attaches. Deatach clears
					// child.Parent only while it still points at the old parent, so the new link
					// survives.
					if (oldParent != null)
						oldParent.Deatach (this);

					// Raised once per real change; assigning the current parent raises nothing.
					OnParentChanged( new ParentChangedEventArgs (oldParent, this.parent));
				}
				
			}
		} //public IEntity Parent

		/// <summary>
		/// Return the list of child of this entity
		/// Atention: the list if copy of the actual list. Changing values on this list now doesn't affect the
		/// original list of the entity.
		/// Atention: Recalling this property will return a new list of all the childs
		/// </summary>
		/// <value>The childs.</value>
		public IEntity[] Childs	{
			get{
				return this.childs.ToArray ();
			}
		}

		/// <summary>
		/// Gets the child count.
		/// This count represents the inmediate childs count of this entity
		/// None of the childs of the childs if this entity contributes on the count
		/// </summary>
		/// <value>The child count. Not Counting the Childs of the childs</value>
		public int childCount {
			get {
				return childs.Count;
			}
		}

		/// <summary>
		/// Gets the child at the index place
		/// </summary>
		/// <returns>The child.</returns>
		/// <param name="index">Index.</param>
		public IEntity GetChild( int index )
		{
			// Throws ArgumentOutOfRangeException outside 0 to childCount - 1.
			return this.childs[ index ];
		}


		/// <summary>
		/// Finds a child based on its name
		/// </summary>
		/// <returns>The child.</returns>
		/// <param name="name">Name of the child to search.</param>
		public IEntity FindChild ( String name )
		{
			return this.childsIndex.Find( name );
		}

		/// <summary>
		/// Finds the childs. 
		/// I imagine it is ok since we can now diferentiate two different player childs. Both of type player, but both entity childs of a camp.
		/// </summary>
		/// <returns>The child.</returns>
		/// <typeparam name="T">The type of the component</typeparam>
		public ICollection<IEntity > FindChild<T>() where T : IEntityComponent
		{
			return childsIndex.FindAll( typeof( T) );
		}

		/// <summary>
		/// Determines whether this instance is child of the specified parent...
		/// Only checks "inmediate" depedencies. So no because of parent relations of others entity with this.
		/// </summary>
		/// <returns><c>true</c> if this instance is child of the specified parent; otherwise, <c>false</c>.</returns>
		/// <param name="parent">Parent.</param>
		public bool IsChildOf( IEntity parent )
		{
			// Reference comparison; IsChildOf(null) is true for an entity with no parent.
			return this.parent == parent;
		}

		/// <summary>
		/// Atach the specified child.
		/// </summary>
		/// <param name="child">Child.</param>
		public void Atach(IEntity child)
		{
			// Repeated attaches are ignored, so a child is never indexed twice or announced twice.
			if (!this.childs.Contains (child))
			{
				this.childsIndex.Index( child );
				this.childs.Add (child);
				// Must follow the Add: the child's setter calls Atach again, which now finds the
				// child and returns. A child with another parent is detached from it by that
				// setter.
				child.Parent = this;

				ChildChangedEventArgs args = new ChildChangedEventArgs(CollectionChangedEventArgs.ChangeType.ADDED, child);
				OnChildsChanged( args );
			}
		}

		/// <summary>
		/// Deatach the specified child.
		/// </summary>
		/// <param name="child">Child.</param>
		public void Deatach(IEntity child)
		{
			if (this.childs.Contains (child))
			{
				this.childsIndex.UnIndex( child );
				this.childs.Remove (child);
				// During reparenting the child's new parent is already set, so the link is cleared
				// only if it still points here.
				if( child.Parent == this )
					child.Parent = null;

				ChildChangedEventArgs args = new ChildChangedEventArgs (CollectionChangedEventArgs.ChangeType.REMOVED, child);
				OnChildsChanged( args );
			}
		}

		/// <summary>
		/// Each child.Parent = null goes through the child's setter, which calls Deatach on this
		/// entity and shrinks childs; iterating a copy keeps the loop valid.
		/// </summary>
		public void DeatachChildren()
		{
			//Not optimal
			foreach (IEntity child in this.childs.ToArray())
			{
				child.Parent = null;
				ChildChangedEventArgs args = new ChildChangedEventArgs (CollectionChangedEventArgs.ChangeType.REMOVED, child);
				OnChildsChanged (args);
			}

			this.childsIndex.Clear();
			this.childs.Clear();
		}

		
		/// <summary>
		/// Raises the parent changed event.
		/// </summary>
		/// <param name="args">Arguments.</param>
		private void OnParentChanged (ParentChangedEventArgs args)
		{
			if (ParentChanged != null)
				ParentChanged (this, args);
		}

		/// <summary>
		/// Raises the childs changed event.
		/// </summary>
		/// <param name="args">Arguments.</param>
		private void OnChildsChanged (ChildChangedEventArgs args)
		{
			if (ChildsChanged != null)
				ChildsChanged (this, args);
		}

		#endregion

		#region IComponentContainer properties

		/// <summary>
		/// Gets the components of the Entity
		/// </summary>
		/// <value>The components.</value>
		public IEntityComponent [] Components { 
			// A new array on each read; changing it does not affect the entity.
			get{ 
				IEntityComponent [] components;
				components = new IEntityComponent[componentsIndex.Count];
				componentsIndex.Values.CopyTo( components , 0);
				return components; 
			} 
		}

		/// <summary>
		/// Gets the components types.
		/// </summary>
		/// <value>The components types.</value>
		public String[] ComponentsTypes { 
			get {
				String [] types;
				types = new String[ componentsIndex.Keys.Count ];
				componentsIndex.Keys.CopyTo( types, 0 );
				return types;
			}
			
		}

		#endregion

		#region IComponentContainer API

		/// <summary>
		/// Adds the a Component of the specified type.
		/// </summary>
		/// <typeparam name="T">The type of the component to add</typeparam>
		public T Add<T>() where T : IEntityComponent, new()
		{
			// If a component of type T already exists, the new instance is dropped and the
			// existing one returned.
			return Add<T>( new T() );
		}

		/// <summary>
		/// Add the given Component
		/// </summary>
		/// <param name="component">The component to add.</param>
		/// <typeparam name="T">The type of the component to add</typeparam>
		public T Add<T>(T component) where T : IEntityComponent
		{
			// Keyed by the static type T, not the runtime type: Add<IEntityComponent>(x) stores x
			// under "IEntityComponent".
			return (T) Add (typeof(T), component);
		}

		/// <summary>
		/// Add the specified type and component.
		/// </summary>
		/// <param name="t">T.</param>
		/// <param name="component">Component.</param>
		public IEntityComponent Add (Type t, IEntityComponent component)
		{
			// One component per type name. A second Add returns the existing component and never
			// sets the passed one's Entity.
			if( !Contains( t ) )
			{
				// The owner is set before the entry is stored and the event raised, so handlers
				// see component.Entity already assigned.
				component.Entity = this;
				// Keyed by the short Type.Name, so two types with the same simple name share one
				// slot.
				componentsIndex.Add( t.Name, component );
				OnComponentsChanged( new ComponentChangedEventArgs(CollectionChangedEventArgs.ChangeType.ADDED, component, t.Name ) );
			}
			else
			{
				component = Get( t );
			}
			return component;
		}
		
		/// <summary>
		/// Determines if the Entity contains the Component of the specified type
		/// </summary>
		/// <typeparam name="T">The type of the Component to check if Contains.</typeparam>
		public bool Contains<T>() where T : IEntityComponent
		{
			return componentsIndex.ContainsKey( typeof( T).Name );
		}

		/// <summary>
		/// Determines if the Entity contains the Component of the specified type
		/// </summary>
		/// <param name="type">The type of the Component to check if Contains.</param>
		public bool Contains(String type)
		{
			return componentsIndex.ContainsKey (type);
		}

		/// <summary>
		/// Determines if the Entity contains the Component of the specified type
		/// </summary>
		/// <param name="type">The type of the Component to check if Contains.</param>
		public bool Contains( Type type )
		{
			return componentsIndex.ContainsKey( type.Name );
		}

		/// <summary>
		/// Gets the Component of the specified type, or null if the Entity doesn't has this kind of type.
		/// </summary>
		/// <typeparam name="T">The type of the Component to return.</typeparam>
		public T Get<T>()	 where T : IEntityComponent
		{
			// Throws InvalidCastException when the component stored under T's name is not a T.
			return (T)Get (typeof(T).Name);
		}
		
		/// <summary>
		/// Gets the Component of the specified type, or null if the Entity doesn't has this kind of type.
		/// </summary>
		/// <param name="type">The type of the Component to return.</param>
		public IEntityComponent Get (Type type)
		{
			return Get (type.Name);
		}

		/// <summary>
		/// Gets the Component of the specified type, or null if the Entity doesn't has this kind of type.
		/// </summary>
		/// <param name="type">The type of the Component to return.</param>
		public IEntityComponent Get (String type)
		{
			IEntityComponent component = null;
			if (!componentsIndex.TryGetValue (type, out component))
				component = null;
			return component;
		}

		/// <summary>
		/// Remove the Component of the specified type
		/// </summary>
		/// <typeparam name="T">The type of the Component to remove.</typeparam>
		/// <returns>If the remove operation was succesful. False, if the component doesn't exists in componentIndex</returns>
		public bool Remove<T>()	 where T : IEntityComponent
		{
			return Remove (typeof(T).Name);
		}

		public bool Remove( Type type )
		{
			return Remove( type.Name );	
		}

		public bool Remove( String type )
		{
			IEntityComponent component;
			// Returns false when the type is absent. The event fires only after a successful
			// removal and carries the removed component.
			if( componentsIndex.TryGetValue ( type, out component ) )
			{
				bool removed 	= componentsIndex.Remove( type );
				if( removed )
					OnComponentsChanged( new ComponentChangedEventArgs( CollectionChangedEventArgs.ChangeType.REMOVED, component, type ) );
				return removed;
			}
			return false;
		}

		private void OnComponentsChanged( ComponentChangedEventArgs args )
		{
			if( ComponentChanged != null )
				ComponentChanged( this, args );
		}
		
		#endregion
		
		public override string ToString ()
		{
			return "Entity(" + Name + ")";
		}

	}
}
