/*
 * Indexes entities by the type names of their components, keeping one name-and-ID sub-index per
 * component name. Index files an entity under each of its current components and subscribes to its
 * ComponentChanged event. Later additions and removals then keep the entries current until UnIndex
 * drops them along with the subscription. Lookups take a Type and match its Name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Talvovik.EntitySystem
{
    public class IndexByComponent : IEntityIndex
    {
        public static readonly ICollection<IEntity> EMPTY_COLLECTION = new List<IEntity>(0);
        private Dictionary<String, IEntityIndex> index;
        
        public IndexByComponent()
        {
            this.index = new Dictionary<string, IEntityIndex>();
        }
        public void Index(IEntity entity)
        {
            if (entity == null)
                return;
            foreach (String componentName in entity.ComponentsTypes)
            {
                Index(entity, componentName);
            }
            entity.ComponentChanged += new EventHandler<ComponentChangedEventArgs>(OnComponentChanged);
        }
        public void Index(IEntity entity, String component)
        {
            IEntityIndex i;
            if (!this.index.TryGetValue(component, out i))
            {
                // Each component name gets its own IndexByString, created on first use and kept
                // even after it empties.
                i = new IndexByString();
                this.index.Add(component, i);
            }
            i.Index(entity);
        }

        public void UnIndex(IEntity entity)
        {
            if (entity == null)
                return;
            foreach (String componentName in entity.ComponentsTypes)
            {
                UnIndex(entity, componentName);
            }
            // A new delegate for the same instance and method compares equal, so this removes the
            // handler added in Index.
            entity.ComponentChanged -= new EventHandler<ComponentChangedEventArgs>(OnComponentChanged);
        }

        public void UnIndex(IEntity entity, String component)
        {
            IEntityIndex i;
            if (this.index.TryGetValue(component, out i))
            {
                i.UnIndex(entity);
            }
        }
        
        private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            if (e.Type == CollectionChangedEventArgs.ChangeType.ADDED)
            {
                this.Index((IEntity)sender, e.ComponentName);
            }
            else
            {
                this.UnIndex((IEntity)sender, e.ComponentName);
            }
        }

        /// <summary>
        /// Returns whichever entity the sub-index lists first; no order is defined.
        /// </summary>
        public IEntity Find(Object key)
        {
            System.Collections.IEnumerator enumerator = this.FindAll(key).GetEnumerator();
            if (enumerator.MoveNext())
            {
                return enumerator.Current as IEntity;
            }
            return null;
        }

        /// <summary>
        /// Only the short Type.Name is used, so types with the same name in different namespaces
        /// share one entry. A null or non-Type key makes keyType null, and the resulting exception
        /// is swallowed into an empty result.
        /// </summary>
        public ICollection<IEntity> FindAll(Object key)
        {
            try
            {
                Type keyType = key as Type;
                IEntityIndex result;
                if (this.index.TryGetValue(keyType.Name , out result))
                {
                    // IndexByString.All lists every entity, same-named ones too.
                    return result.All();
                }
            }
            catch (Exception)
            {
            	// Return an empty list anyway
            }
            return EMPTY_COLLECTION;
        }

        public ICollection<IEntity> All()
        {
            // This index keeps no flat list, so it always answers empty.
            return EMPTY_COLLECTION; 
        }

        public void Clear()
        {
            foreach (IEntityIndex i in this.index.Values)
            {
                i.Clear();
            }
            this.index.Clear();
        }
    }
}
