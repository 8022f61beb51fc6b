/*
 * Holds serializable configuration for achievement and virtual-good assets and component
 * descriptors, plus two runtime helpers. Attributes<T> maps a name to the T component of a
 * matching child of one root entity, and creates that child through EntitySystem when a value is
 * assigned. TimeAttributes reads its six stats through TalvovikManager.Instance.attributes,
 * creating any missing stat on first access and caching it. Its Update turns today's day number
 * into the player's age and session counters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Talvovik.EntitySystem;

[Serializable]
public class TalvovikAsset
{
    public TextAsset configFile;
}

[Serializable]
public class AchievementAsset : TalvovikAsset
{
                    
    // Whether the achievement is simple - done or not or progressive
    public Boolean progressive;

    // should be achievement be sent to Game Center
    public Boolean gameCenterEnabled;
    // should achievement be sent to Amazon Whispersync
    public Boolean gameCircleEnabled;
    /// <summary>
    /// The name of the Entity that will serves as an entry point in the Achievement List.
    /// </summary>
    public String rootEntity = String.Empty;
    /// <summary>
    /// The value is empty by default.
    /// </summary>
    public String baseStatEntity = String.Empty;

    public Boolean onlyOnce = true;
}

[Serializable]
public class TimeAttributes
{
    /// <summary>
    /// Names of the child entities that hold each stat. Each name is read only on the first access
    /// of its property, because the stat is then cached, so a later change to a name has no effect.
    /// </summary>
    public String ageAttribute = "Age";
    public String firstRunDateAttribute = "FirstRunDate";
    public String newDayFlagAttribute = "NewDayFlag";
    public String lastSessionDateAttribute = "LastSessionDate";
    public String consecutiveSessionsAttribute = "ConsecutiveSessions";
    public String totalSessionsAttribute = "TotalSessions";

    private Attributes<Talvovik.Mechanics.IStat> pAttributes;
    

    private Talvovik.Mechanics.IStat pFirstRunDate;
    private Talvovik.Mechanics.IStat pAge;
    private Talvovik.Mechanics.IStat pLastSessionDate;
    private Talvovik.Mechanics.IStat pConsecutiveSessions;
    private Talvovik.Mechanics.IStat pTotalSessions;
    private Talvovik.Mechanics.IStat pNewDayFlag;

    public Attributes<Talvovik.Mechanics.IStat> attributes
    {
        get
        {
            if (this.pAttributes == null)
            {
                // TalvovikManager.Instance must exist on the first access; the result is then
                // cached.
                this.pAttributes = TalvovikManager.Instance.attributes;
            }
            return this.pAttributes;
        }
    }
    public Talvovik.Mechanics.IStat FirstRunDate
    {
        get
        {
            if (this.pFirstRunDate == null)
            {
                this.pFirstRunDate = this.attributes[this.firstRunDateAttribute];
                if (this.pFirstRunDate == null)
                {
                    // The chained assignment stores the new stat through the Attributes setter,
                    // which attaches it to a new or existing child entity. It also keeps that same
                    // object in the cache field, so later writes to Value reach the stored stat.
                    this.pFirstRunDate = this.attributes[this.firstRunDateAttribute] = new Talvovik.Mechanics.BaseStat(this.toInt(DateTime.Today));
                }
                // A stored date of zero or less counts as unset and is replaced with today, so Age
                // starts at zero.
                if (this.pFirstRunDate.Value <= 0)
                {
                    this.pFirstRunDate.Value = this.toInt(DateTime.Today);
                }
                
            }
            return this.pFirstRunDate;
        }
    }

    public Talvovik.Mechanics.IStat Age
    {
        get
        {
            if (this.pAge == null)
            {
                this.pAge = this.attributes[this.ageAttribute];
                if (this.pAge == null)
                {
                    this.pAge = this.attributes[this.ageAttribute] = new Talvovik.Mechanics.BaseStat();
                }
            }
            return this.pAge;
        }
    }

    public Talvovik.Mechanics.IStat LastSessionDate
    {
        get
        {
            if (this.pLastSessionDate == null)
            {
                this.pLastSessionDate = this.attributes[this.lastSessionDateAttribute];
                if (this.pLastSessionDate == null)
                {
                    this.pLastSessionDate = this.attributes[this.lastSessionDateAttribute] = new Talvovik.Mechanics.BaseStat();
                }
            }
            return this.pLastSessionDate;
        }
    }

    public Talvovik.Mechanics.IStat ConsecutiveSessions
    {
        get
        {
            if (this.pConsecutiveSessions == null)
            {
                this.pConsecutiveSessions = this.attributes[this.consecutiveSessionsAttribute];
                if (this.pConsecutiveSessions == null)
                {
                    this.pConsecutiveSessions = this.attributes[this.consecutiveSessionsAttribute] = new Talvovik.Mechanics.BaseStat();
                }

            }
            return this.pConsecutiveSessions;
        }
    }

    public Talvovik.Mechanics.IStat TotalSessions
    {
        get
        {
            if (this.pTotalSessions == null)
            {
                this.pTotalSessions = this.attributes[this.totalSessionsAttribute];
                if (this.pTotalSessions == null)
                {
                    this.pTotalSessions = this.attributes[this.totalSessionsAttribute] = new Talvovik.Mechanics.BaseStat();
                }
            }                
            return this.pTotalSessions;
        }
    }

    public Talvovik.Mechanics.IStat NewDayFlag
    {
        get
        {
            if (this.pNewDayFlag == null)
            {
                this.pNewDayFlag = this.attributes[this.newDayFlagAttribute];
                if (this.pNewDayFlag == null)
                {
                    this.pNewDayFlag = this.attributes[this.newDayFlagAttribute] = new Talvovik.Mechanics.BaseStat();
                }
            }
            return this.pNewDayFlag;
        }
    }

    /// <summary>
    /// Whole days elapsed since DateTime's zero tick. Consecutive calendar days differ by exactly
    /// 1, which lets Update compare dates by subtraction.
    /// </summary>
    private int toInt(DateTime d)
    {            
        return new TimeSpan(d.Ticks).Days;
    }

    /// <summary>
    /// Age is recomputed from FirstRunDate on every call. The session counters change only when
    /// today differs from LastSessionDate, which is then set to today.
    /// </summary>
    public void Update()
    {
        int 
            today = this.toInt(DateTime.Today);
        
        // 1. Update age
        this.Age.Value = today - this.FirstRunDate.Value;
            

        // 2. Update date of last session
        if (this.LastSessionDate.Value <= 0)
        {
            // No earlier session is recorded, so every counter starts at 1.
            this.ConsecutiveSessions.Value = 1;
            this.TotalSessions.Value = 1;
            this.NewDayFlag.Value = 1;
        }
        else if ((today - this.LastSessionDate.Value) == 1)
        {
            // The last session was yesterday, so the streak grows. With a last day of 100 and
            // today 101, ConsecutiveSessions goes from 3 to 4 and TotalSessions also rises by one.
            this.ConsecutiveSessions.Value += 1;
            this.TotalSessions.Value += 1;
            this.NewDayFlag.Value = 1;
        }
        else if ((today - this.LastSessionDate.Value) > 1)
        {
            // A gap of two or more days restarts the streak at 1 while the total still grows.
            this.ConsecutiveSessions.Value = 1;
            this.TotalSessions.Value += 1;
            this.NewDayFlag.Value = 1;
        }
        // When the difference is 0 (a second session on the same day) or negative, no branch runs.
        // The counters and NewDayFlag then keep their previous values, and only the stored date is
        // rewritten.
        this.LastSessionDate.Value = today;
    }
    
}
/// <summary>
/// Asset configuration for VirtualGood facilities
/// </summary>
[Serializable]
public class VirtualGoodAsset : TalvovikAsset
{
    public Boolean inAppPurchaseEnabled;
    public Boolean inAppBillingEnabled;
}
[Serializable]
public class ComponentDescriptor
{
    public String interfaceName;
    public String implementationName;
}

/// <summary>
/// With a null root, every read yields default(T) and every write is ignored.
/// </summary>
public class Attributes<T> where T : IEntityComponent
{
    private IEntity root;
    public Attributes(IEntity root)
    {
        this.root = root;
    }

    public T this[String index]
    {
        get
        {
            // Returns default(T) when the root is null or no child matches the name; otherwise it
            // returns whatever that child's Get<T> returns.
            T result = default(T);
            if (this.root != null)
            {
                var entity = this.root.FindChild(index);
                if (entity != null)
                {
                    result = entity.Get<T>();
                }
            }
            return result;
        }

        set
        {
            // A component is added only when the read path finds none. If one already exists, it
            // is kept and the new value is dropped with a warning, so a stat cannot be replaced
            // through this setter.
            var result = this[index];
            if (result == null)
            {
                if (this.root != null)
                {
                    var entity = this.root.FindChild(index);
                    if (entity == null) // no entity yet
                    {
                        // CreateEntity also registers the entity in the global EntitySystem index
                        // before it is parented under the root.
                        entity = Talvovik.EntitySystem.EntitySystem.CreateEntity(index);
                        entity.Parent = this.root;
                    }
                    entity.Add(value);
                }
            }
            else
            {
                Debug.LogWarning("TalvovikManager.Attributes<" + typeof(T).Name + ">[" + index + "] already has a component defined.");
            }
        }
    }
}
