using System;
using System.Collections.Generic;

namespace Talvovik.EntitySystem
{
	/// <summary>
	/// A lookup of entities by a key (a name, a component type...).
	/// </summary>
	public interface IEntityIndex
	{
		void Index(IEntity entity);
		void UnIndex(IEntity entity);
		IEntity Find(Object key);
		ICollection<IEntity> FindAll(Object key);
		ICollection<IEntity> All();
		void Clear();
	}
}
