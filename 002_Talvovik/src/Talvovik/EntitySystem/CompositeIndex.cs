using System;
using System.Collections.Generic;
using System.Linq;

namespace Talvovik.EntitySystem
{
    /// <summary>
    /// EntityDB is a composite of separated indexers, more specifically <see cref="IEntityIndex"/>
    /// instances. By default it comes with two indexers, one indexing by component type
    /// and another indexing by string. The later index the name added while
    /// instantiating the entity, thus easing the instantition of the Entities into scene components         
    /// </summary>
    public class CompositeIndex :  IEntityIndex
    {
        /// <summary>
        /// This list is shared by every caller; callers must not add to it.
        /// </summary>
        public static readonly ICollection<IEntity> EMPTY_COLLECTION = new List<IEntity>(0);
        /// <summary>
        /// A set of contained entities
        /// </summary>
        /// <remarks>As this is completely transparent to the developers,
        /// testing purposes purposes or user convenience might suggest removing
        /// this central indexind design.</remarks>
        private HashSet<IEntity> entities;
        /// <summary>
        /// Keyed by type name, which must equal key.GetType().Name of the lookup key for that index
        /// to be chosen.
        /// </summary>
        private Dictionary<String, IEntityIndex> indexDb;
        
        
        public CompositeIndex()
        {
            this.entities = new HashSet<IEntity>();
            this.indexDb = new Dictionary<String, IEntityIndex>();
            
        }
        
        public void AddIndex(String typeName, IEntityIndex index)
        {
            // Dictionary.Add throws if an index for that type name is already registered.
            this.indexDb.Add(typeName, index);
        }

        public void Index(IEntity entity)
        {
            this.entities.Add(entity);
            foreach (IEntityIndex i in this.indexDb.Values)
            {
                i.Index(entity);
            }
        }

        public void UnIndex(IEntity entity)
        {
            this.entities.Remove(entity);
            foreach (IEntityIndex i in this.indexDb.Values)
            {
                i.UnIndex(entity);
            }

        }

        private Boolean GetIndex(Object key, out IEntityIndex result)
        {
            // Keys are matched by the exact runtime type name, so a subclass or interface-typed
            // key does not find its base type's index; a null key throws.
            return this.indexDb.TryGetValue(key.GetType().Name, out result);

        }

        /// <summary>
        /// Supported keys are those whose type name has a registered index,
        /// by default <see cref="String"/> and <see cref="Type"/>
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public IEntity Find(Object key)
        {
            IEntityIndex index;
            if (this.GetIndex(key, out index))
            {
                return index.Find(key);
            }
            return null;
        }

        public ICollection<IEntity> FindAll(Object key)
        {           
            IEntityIndex index;
            if (this.GetIndex(key, out index))
            {
                return index.FindAll(key);
            }
            return EMPTY_COLLECTION;
        }


        /// <summary>
        /// Returns a read-only copy of all the indexed entities.
        /// </summary>
        /// <returns></returns>
        public ICollection<IEntity> All()
        {           
            // A snapshot, so callers may iterate while entities are being added or removed.
            return new List<IEntity> (this.entities).AsReadOnly();

        }

        public void Clear()
        {
            this.entities.Clear();
            foreach (IEntityIndex index in this.indexDb.Values)
            {
                index.Clear();
            }
        }
    }
}
