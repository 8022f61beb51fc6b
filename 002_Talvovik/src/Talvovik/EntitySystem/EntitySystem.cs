using System;
using System.Collections.Generic;
using System.Linq;

namespace Talvovik.EntitySystem
{
    /// <summary>
    /// @brief A global singleton for indexing <see cref="IEntity"/>
    /// </summary>
    public class EntitySystem
    {
		/// <summary>
		/// Static initialisation, so one index is shared by the whole process until Clear is
		/// called.
		/// </summary>
		private static  IEntityIndex indexDb = SetUpIndex ();
		private static EventHandler<EventArgs> onNewEntity;
		private static EventHandler<EventArgs> onRemoveEntity;

		public static event EventHandler<EventArgs> OnNewEntity {
			add { onNewEntity += value; }
			remove { onNewEntity -= value; }
		}
		
		public static event EventHandler<EventArgs> OnRemoveEntity {
			add { onRemoveEntity += value; }
			remove { onRemoveEntity -= value; }
		}		

		private static IEntityIndex SetUpIndex()
        {
            CompositeIndex result = new CompositeIndex();
            result.AddIndex(typeof(String).Name, new IndexByString());
            // The key is the type name of a Type instance (typeof(X).GetType() is the runtime type
            // object), so a FindAll that passes a Type reaches this index.
            result.AddIndex(typeof(IEntityComponent).GetType().Name, new IndexByComponent());
            return result;
        }


        private static void triggerOnNew(IEntity entity)
        {
			var handler = onNewEntity;
			if (handler != null) {
				// The delegate is copied first so a handler removed concurrently cannot null it
				// between the check and the call; sender is the entity and args are null.
				handler (entity, null);
			}
        }

        private static void triggerOnRemove(IEntity entity)
        {
			var handler = onRemoveEntity;
			if (handler != null) {
				handler (entity, null);
			}
        }

        /// <summary>
        /// Creates an empty entity with a certain name
        /// </summary>
        /// <param name="name">The entity name</param>
        /// <returns></returns>
        public static IEntity CreateEntity(String name)
        {
            // The entity is indexed before OnNewEntity fires, so handlers can already find it.
            IEntity result = new Entity(name);
            indexDb.Index(result);
            triggerOnNew(result);
            return result;
        }
    
        /// <summary>
        /// Finds an <see cref="IEntity"/> with the given argument. The argument maybe a string representing
        /// the entity Name or a <see cref="Guid"/> or another datatype if there is a suitable implementation of
        /// <see cref="IEntityIndex"/> already configured
        /// </summary>
        /// <param name="key"></param>
        /// <returns>Returns a reference to the first found <see cref="IEntity"/> that has the given argument.
        /// If nothing is found, returns <c>null</c></returns>
        public static IEntity FindEntity(Object key)
        {
        	ICollection<IEntity> all = FindAllEntities(key);
        
        	// Among same-named matches a root entity wins; if none is a root, the result is null
        	// even though matches exist.
        	if (all.Count > 0) {
        		foreach (IEntity entity in all) {
        			if (entity.Parent == null) {
        				return entity;
        			}
        		}
        		return null;
        	} else {
	            // Reached only when FindAll returned nothing, for example for a path key like
	            // "A/B" that only Find resolves.
	            return indexDb.Find(key);   
            }
        }


        /// <summary>
        /// Returns all entities matching that key, or an empty set
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static ICollection<IEntity> FindAllEntities(Object key)
        {
            return indexDb.FindAll(key);
        }

        public static ICollection<IEntity> FindAllEntities<T>() where T : IEntityComponent
        {
            return FindAllEntities(typeof(T));
        }

        public static ICollection<IEntity> FindAllEntities()
        {
            return indexDb.All();
        }

        public static ICollection<IEntity> FindRootEntities()
        {
            var result = new List<IEntity>();
            foreach (var entity in indexDb.All())
            {
                if (entity.Parent == null)
                {
                    result.Add(entity);
                }
            }
            return result.AsReadOnly();
        }

        /// <summary>
        /// Remove an entity from the EntityDB. This performs and "unIndex" operation
        /// on the EntityDB. Removing them doesn't destroy the entity itself
        /// </summary>
        /// <param name="key">The entity, or a key of the entity, to remove from the EntityDB</param>
        /// <returns><c>True</c> if the entity was actually found in the EntityDB</returns>
        public static bool RemoveEntity(Object key)
        {
            IEntity entity = null;
            try
            {
                // Anything that is not an IEntity is treated as a lookup key; a null key casts to
                // a null entity and returns false.
                entity = (IEntity)key;
            }
            catch (InvalidCastException)
            {
				entity = indexDb.Find (key);
            }
            if (entity != null)
            {
                indexDb.UnIndex(entity);
                triggerOnRemove(entity);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clear drops all index entries but raises no OnRemoveEntity events.
        /// </summary>
        public static void Clear()
        {
            indexDb.Clear();
        }
    }
}
