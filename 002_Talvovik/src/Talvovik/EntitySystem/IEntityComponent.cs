using System;
using System.Collections.Generic;

namespace Talvovik.EntitySystem
{
	/// <summary>
	/// A component of an entity: named properties with change events.
	/// </summary>
	public interface IEntityComponent
	{
		IEntity Entity { get; set; }
		ICollection<String> PropertyNames { get; }
		Object this[String index] { get; set; }
		T Get<T>(String property);
		void Set<T>(String property, T pvalue);
		String ComponentType { get; }
		EventArray PropertyChanged { get; }
	}
}
