using Talvovik.EntitySystem;
using System;
using System.Collections.Generic;

namespace Talvovik.EntitySystem
{
    /// <summary>
    /// EventArgs data type activated when the parent Entity of this instance changes
    /// </summary>
    public class ParentChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Either parent may be null, when an entity is attached for the first time or detached.
        /// </summary>
        private IEntity oldParent;
        private IEntity newParent;

        public ParentChangedEventArgs(IEntity oldParent, IEntity newParent)
        {
            this.oldParent = oldParent;
            this.newParent = newParent;
        }

        public IEntity NewParent
        {
            get
            {
                return this.newParent;
            }
        }

        public IEntity OldParent
        {
            get
            {
                return this.oldParent;
            }
        }
    }

    /// <summary>
    /// Abstract class for <see cref="EventArgs"/> for events raised by <see cref="ICollection{IComponentContainer}"/> members
    /// </summary>
    public abstract class CollectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// There is no value for replacement; a swap shows up as a REMOVED and an ADDED event.
        /// </summary>
        public enum ChangeType
        {
            ADDED, REMOVED
        }
        private ChangeType type;
        public CollectionChangedEventArgs(ChangeType type)
        {
            this.type = type;
        }

        public ChangeType Type
        {
            get
            {
                return this.type;
            }
        }        
    }

    /// <summary>
    /// A <see cref="EventArgs"/> subclass for <c>OnChildChanged</c> events
    /// </summary>
    public class ChildChangedEventArgs : CollectionChangedEventArgs
    {
        private IEntity child;
        public ChildChangedEventArgs(ChangeType type, IEntity child) :
            base(type)
        {
            this.child = child;
        }
        public IEntity Child
        {
            get
            {
                return this.child;
            }
        }
    }

    /// <summary>
    /// A <see cref="EventArgs"/> for events raised by <see cref="ICollection{IEntityComponent}"/> members
    /// </summary>
    public class ComponentChangedEventArgs : CollectionChangedEventArgs
    {
        private IEntityComponent component;
        /// <summary>
        /// The name is what IndexByComponent uses as its key, so it must match the component type
        /// name used when indexing.
        /// </summary>
        private String componentName;
        public ComponentChangedEventArgs(ChangeType type, IEntityComponent component, String name) :
            base(type)
        {
            this.component = component;
            this.componentName = name;
        }
        public IEntityComponent Component
        {
            get
            {
                return this.component;
            }
        }
        public String ComponentName
        {
            get
            {
                return this.componentName;
            }
        }        
    }

    /// <summary>
    /// Class represeting the set of <see cref="IEntityComponent"/> events
    /// </summary>
    /// <example> You don't need to instantiate it. Just do stuff like the following:
    /// <code>
    /// [...]
    /// host.PropertyChanged.Any += host_PropertyChanged1; // binds PropertyChanged.Any event to method
    /// host.PropertyChanged["booleanProperty"].OnChange += host_BooleanPropertyChanged; // binds PropertyChanged["booleanProperty"].OnChange event to method
    /// [...]
    /// void host_BooleanPropertyChanged(object sender, EventArgs e){
    ///     [...]
    /// }
    /// [...]
    /// </code></example>
    public class EventArray
    {
		/// <summary>
		/// These debug lines name the host's entity, or none before the component has one.
		/// </summary>
		private static Talvovik.Log.Logger log = new Talvovik.Log.ErrorLogger("Talvovik.EntitySystem.IEntityComponent");

        private IEntityComponent host;
        /// <summary>
        /// Reentrancy guard: while the Any handlers run, a nested FireEvent, for example a handler
        /// calling Set, skips Any instead of recursing.
        /// </summary>
        private bool canFire = true;
		private Dictionary<string,Event> propertyHandler;
        private EventHandler<EventArgs> anyPropertyHandler;
		
        /// <summary>
        /// Events triggered when any property is changed.
        /// </summary>
        public event EventHandler<EventArgs> Any
        {
            add { 
				log.debug((host.Entity != null ? host.Entity.Name : "")+"<"+host.ComponentType + ">Attach to Any");
				anyPropertyHandler += value; 
			}
			remove {             	
				log.debug((host.Entity != null ? host.Entity.Name : "")+"<"+host.ComponentType + "> Release to Any");
				anyPropertyHandler -= value;
			}
        }
        
        /// <summary>
        /// Access an <see cref="Event"/> object that handles events "OnChange" for this property
        /// </summary>
        /// <param name="index">The property name</param>
        /// <returns>An instance of <see cref="Event"/></returns>
        public Event this[String index]
        {
            get
            {
                Event result = null;
                // Reading an index creates and keeps the Event, so subscribing to a property is
                // possible before it has ever been set.
                if (!this.propertyHandler.TryGetValue(index, out result))
                {
					result = new Event(index);
                    this.propertyHandler.Add(index, result);
                }
                return result;               
            }
        }

        public EventArray(IEntityComponent host)
        {
            this.host = host;
            this.propertyHandler = new Dictionary<String, Event>();
         
        }

        public void FireEvent(EventArgs e)
        {            
            if (this.anyPropertyHandler != null && this.canFire)
            {
                this.canFire = false;
                try { this.anyPropertyHandler(this.host, e); }
                finally { this.canFire = true; }
            }
        }

        public void FireEvent(String index, EventArgs e)
        {
            Event result = null;
            // Per-property events fire only if someone has used the indexer for that name before.
            if (this.propertyHandler.TryGetValue(index, out result))
            {
                // The sender is the component, not the entity.
                result.triggerOnChange(this.host, e);
            }
			this.FireEvent(e);
        }        
        
        public class Event
        {
            private String pname;
            private EventHandler<EventArgs> onChangeHandler;
            /// <summary>
            /// Guard per property: a handler that sets its own property does not retrigger itself,
            /// although the Any handlers still run for that nested Set.
            /// </summary>
            private Boolean canFire = true;
            public Event(String property)
            {
                this.pname = property;
            }
            public event EventHandler<EventArgs> OnChange
            {
                add {
					EventArray.log.debug("Attach to "+this.pname);
					onChangeHandler += value; 
				}
				remove {
					EventArray.log.debug("Release to "+this.pname);
					onChangeHandler -= value; 
				}
            }
            public void triggerOnChange(object sender, EventArgs e)
            {
                if (this.onChangeHandler != null && this.canFire)
                {
                    this.canFire = false;
                    try { this.onChangeHandler(sender, e); }
                    finally { this.canFire = true; }
                }
            }
        }       
    }
}
