using System;
using System.Collections.Generic;
using System.Linq;

namespace Talvovik.EntitySystem
{
    public class IndexByString : IEntityIndex
    {
        /// <summary>
        /// Quick reference stub in a Key:Value relation format, where
        /// Key is the name of an IEntity and Value the IEntity that bears
        /// the ID matching the key.
        /// <br/>
        /// This dictionary will contain only the first entity
        /// that had the given name. All subsequent entities with 
        /// that name will not be listed here. However their
        /// reference is still kept in <see cref="indexFull"/>
        /// </summary>
        private Dictionary<String, IEntity> index;
        /// <summary>
        /// Name to (ID to entity), so same-named entities are all kept while the ID stops
        /// duplicates.
        /// </summary>
        private Dictionary<String, Dictionary<Guid, IEntity>> indexFull;

        public IndexByString()
        {            
            this.index = new Dictionary<String, IEntity>();
            this.indexFull = new Dictionary<String, Dictionary<Guid, IEntity>>();
        }
        
        public void Index(IEntity entity)
        {            
            // Only the first entity with a name becomes the Find target; later ones are reachable
            // only through FindAll.
            if (!this.index.ContainsKey(entity.Name))
            {
                this.index.Add(entity.Name, entity);
            }
            Dictionary<Guid, IEntity> sameNamedEntity;
            if (!this.indexFull.TryGetValue(entity.Name, out sameNamedEntity))
            {
                sameNamedEntity = new Dictionary<Guid, IEntity>();
                this.indexFull.Add(entity.Name, sameNamedEntity);
            }
            if (!sameNamedEntity.ContainsKey(entity.ID))
            {
                sameNamedEntity.Add(entity.ID, entity);
            }
        }

        public void UnIndex(IEntity entity)
        {            
            IEntity named;
            if (this.index.TryGetValue(entity.Name, out named) && named == entity)
            {
                // Removes the name entry only when it points to this entity; it is not refilled
                // from indexFull.
                this.index.Remove(entity.Name);
            }
            Dictionary<Guid, IEntity> sameNamedEntity;
            if (this.indexFull.TryGetValue(entity.Name, out sameNamedEntity))
            {
                if (sameNamedEntity.ContainsKey(entity.ID))
                {
                    sameNamedEntity.Remove(entity.ID);
                }
            }
        }
        
        public IEntity Find(Object key)
        {
            if (key != null && key.GetType() == typeof(String))
            {
				char[] separator = new char[] { '/' };
				// Splits at the first '/' only; for example "A/B/C" gives "A" and "B/C", and the
				// rest is resolved through FindChild.
				string[] entitiesPaths = ((String)key).Split (separator, 2);
				if (entitiesPaths.Length > 1) {									
					// recursive for a path separator
					IEntity result;
					// A leading '/' means an absolute path, so the first segment goes through
					// EntitySystem.FindEntity, which prefers root entities, instead of this local
					// index.
					if (entitiesPaths[0] == null || entitiesPaths[0] == string.Empty) {
						entitiesPaths = entitiesPaths[1].Split(separator, 2);
						result = EntitySystem.FindEntity(entitiesPaths[0]);
					} else {
						result = this.search(entitiesPaths[0]);
					}
					
					if (result != null && entitiesPaths.Length > 1 && entitiesPaths[1] != null && entitiesPaths[1] != string.Empty){
						return result.FindChild(entitiesPaths[1]);
					}
					return result;				
					
				} else {
					return this.search((String)key);
				} 

            }
            return null;
        }

        private IEntity search (String key)
        {						
			IEntity result;
			this.index.TryGetValue(key, out result);                
			return result;
        }

        
        public ICollection<IEntity> FindAll(Object key)
        {
            
            Dictionary<Guid, IEntity> result;
            // A non-string key throws InvalidCastException here; a null key throws from
            // TryGetValue.
            if (this.indexFull.TryGetValue((String) key, out result))
            {
                return new List<IEntity>(result.Values).AsReadOnly();
            }
            // Here the empty result is a new, writable list, unlike the read-only lists returned
            // elsewhere.
            return new List<IEntity>();
        }

        public ICollection<IEntity> All()
        {
            return new List<IEntity>(this.indexFull.Values.SelectMany(sameNamed => sameNamed.Values)).AsReadOnly();
        }

        public void Clear()
        {
            this.index.Clear();
            this.indexFull.Clear();
        }      
    }
}
