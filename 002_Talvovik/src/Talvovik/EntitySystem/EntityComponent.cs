/*
 * Base class for entity components that keep their properties as name-to-object pairs. Set stores
 * or replaces a value, then raises change events through the component's EventArray: first on the
 * property's own Event, then on Any. Get<T> returns the stored value cast to T; when the cast
 * fails, it converts scalars, a few array element types, and strings into enums. The owning entity
 * can be assigned once and is null until then.
 */
using Talvovik.EntitySystem;
using System;
using System.Collections.Generic;
using System.Reflection;
namespace Talvovik.EntitySystem
{
    public abstract class EntityComponent : IEntityComponent
    {
        
        /// <summary>
        /// Values keep whatever type Set received; Get&lt;T&gt; reconciles them with the type the
        /// caller asks for.
        /// </summary>
        private Dictionary<String, Object> values;
        private EventArray eventArray;       

        private IEntity entity = null;

        public EntityComponent()
        {
            this.values = new Dictionary<String, Object>();
            this.eventArray = new EventArray(this);                      
        }
       
        /// <summary>
        /// Assigning a second entity throws NotSupportedException, even if it is the same one.
        /// Assigning null while unset leaves the component free to be bound later.
        /// </summary>
        public IEntity Entity
        {
            get
            {
                return this.entity;
            }
            set
            {
                if (this.entity == null)
                {
                    this.entity = value;
                }
                else
                {
                    // This way it's not possible to reset the Entity
                    throw new NotSupportedException();
                }

            }
        }

        /// <summary>
        /// A live view of the dictionary's keys, so it changes as properties are set.
        /// </summary>
        public System.Collections.Generic.ICollection<String> PropertyNames
        {
            get
            {
                return this.values.Keys;
            }
        }

        /// <summary>
        /// A cast to object never fails, so reading returns the raw stored value but still throws
        /// MissingFieldException for an unknown name. Writing goes through Set and fires events.
        /// </summary>
        public Object this[String index]
        {
            get
            {               
                return this.Get<Object>(index);
            }
            set
            {
                this.Set(index, value);
            }
        }

        public T Get<T>(String property)
        {
            Object val;
            if (!this.values.TryGetValue(property, out val))
            {
                throw new System.MissingFieldException(this.GetType().Name, property);
            }
            try
            {                
                // A string read as an enum is parsed by name and written back as the enum, so
                // later reads take the direct cast. The write-back goes through Set and therefore
                // fires this property's change events.
                if (typeof(T).IsEnum && val.GetType().IsAssignableFrom(typeof(string)))
                {
                    var result = (T)Enum.Parse(typeof(T), (String)val); // it throws ArgumentException if it couldn't deserialize it
                    this.Set(property, result);
                    return result;
                }
                else
                {                    
                    return (T)val;
                }

            }
            catch (InvalidCastException)
            {                
                // When the direct cast fails, a scalar such as a stored int read as double is
                // converted, and throws if it cannot be; of arrays only the pairs listed below are
                // converted, any other pair returns null.
                T result = default(T);
                // Example: a stored int 3 read with Get<double> fails to unbox, then
                // Convert.ChangeType returns 3.0. A stored string "abc" read as int throws
                // FormatException from here.
                if (!typeof(T).IsArray && val is IConvertible)
                {
                    result = (T)Convert.ChangeType(val, typeof(T));
                }
                else if (typeof(T).IsArray && val.GetType().IsArray)
                {
                    // The first matching pair wins. For example, a double[] {1.5, 2.5} read as
                    // float[] becomes {1.5f, 2.5f}.
                    if (val.GetType().GetElementType() == typeof(Double) && typeof(T).GetElementType().IsAssignableFrom(typeof(Single)))
                    {
                        result = (T)(object)Array.ConvertAll<Double, Single>((Double[])val, new Converter<Double, Single>(Double2Float));
                    }
                    else if (val.GetType().GetElementType().IsAssignableFrom(typeof(System.Object)) && typeof(T).GetElementType().IsAssignableFrom(typeof(Single)))
                    {
                        result = (T)(object)Array.ConvertAll<Object, Single>((Object[])val, new Converter<Object, Single>(Object2Float));
                    }
                    else if (val.GetType().GetElementType().IsAssignableFrom(typeof(Int32)) && typeof(T).GetElementType().IsAssignableFrom(typeof(Single)))
                    {
                        result = (T)(object)Array.ConvertAll<Int32, Single>((Int32[])val, new Converter<Int32, Single>(Int2Float));
                    }
                    else if (val.GetType().GetElementType().IsAssignableFrom(typeof(System.Object)) && typeof(T).GetElementType().IsAssignableFrom(typeof(Int32)))
                    {
                        // Each element goes through Convert.ToInt32, which rounds halves to even,
                        // so {2.5, 3.5} stored as objects become {2, 4}.
                        result = (T)(object)Array.ConvertAll<Object, Int32>((Object[])val, new Converter<Object, Int32>(Object2Int));
                    }
                    else if (val.GetType().GetElementType().IsAssignableFrom(typeof(System.Object)) && typeof(T).GetElementType().IsAssignableFrom(typeof(Double)))
                    {
                        result = (T)(object)Array.ConvertAll<Object, Double>((object[])val, new Converter<Object, Double>(Object2Double));
                    }
                    else if (val.GetType().GetElementType() == typeof(System.Int32) && typeof(T).GetElementType().IsAssignableFrom(typeof(System.Byte)))
                    {
                        // Convert.ToByte throws OverflowException for any element outside 0 to
                        // 255, such as 300 or -1.
                        result = (T)(object)Array.ConvertAll<System.Int32, System.Byte>((System.Int32[])val, new Converter<int,byte>(Int2Byte));
                    }
                    else if (val.GetType().GetElementType().IsAssignableFrom(typeof(System.Object)) && typeof(T).GetElementType().IsAssignableFrom(typeof(System.Byte)))
                    {
                        result = (T)(object)Array.ConvertAll<Object, Byte>((Object[])val, new Converter<object,byte>(Object2Byte));
                    }
                }
                // The result stays default(T) in three cases: T is an array and no pair above
                // matched, T is an array but the stored value is not, or T is not an array and the
                // stored value is not IConvertible.
                return result;
            }
        }

        private static Single Double2Float(Double val)
        {
            return System.Convert.ToSingle(val);
        }

        private static Double Float2Double(Single val)
        {
            return System.Convert.ToDouble(val);
        }

        private static Single Int2Float(Int32 val)
        {
            return System.Convert.ToSingle(val);
        }

        private static Double Int2Double(Int32 val)
        {
            return System.Convert.ToDouble(val);
        }

        private static Int32 Double2Int(Double val)
        {
            return System.Convert.ToInt32(val);
        }

        private static Int32 Float2Int(Single val)
        {
            return System.Convert.ToInt32(val);
        }

        private static Single Object2Float(Object val)
        {
            return System.Convert.ToSingle(val);
        }

        private static Double Object2Double(Object val)
        {
            return System.Convert.ToDouble(val);
        }

        private static Int32 Object2Int(Object val)
        {
            return System.Convert.ToInt32(val);
        }

        private static System.Byte Object2Byte(System.Object val)
        {
            return System.Convert.ToByte(val);
        }
        private static System.Byte Int2Byte(System.Int32 val)
        {
            return System.Convert.ToByte(val);
        }
        
        public void Set<T>(String property, T pvalue)
        {
            try
            {
                // Add throws ArgumentException on an existing key, which is handled by replacing
                // the entry. A null name raises ArgumentNullException, which is caught here, and
                // then Remove throws it again.
                this.values.Add(property, pvalue);
            }
            catch (System.ArgumentException)
            {
                this.values.Remove(property);
                this.values.Add(property, pvalue);
            }

            // Fires on every Set, including one that stores an unchanged value.
            this.eventArray.FireEvent(property, new EventArgs());
        }


        /// <summary>
        /// Returns the runtime class name of the concrete subclass, not EntityComponent.
        /// </summary>
        public String ComponentType
        {
            get
            {
                return this.GetType().Name;
            }
        }

       

        public EventArray PropertyChanged
        {
            get
            {
                return this.eventArray;
            }
        }
       
    }

}
