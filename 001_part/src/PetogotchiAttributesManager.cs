/*
 * Keeps a virtual pet's attributes (food, happiness, health, energy, poo level, body dirt, level,
 * size, coins, experience) in step with stats held in the entity system, and changes them over
 * real time. Awake caches each stat under Stats/Attributes and subscribes to its Value change, so
 * each write to a stat lands in a Change method. That method clamps the value, updates the cached
 * field, raises the matching delegate and recomputes the per-interval recovery rates. Each frame
 * outside friend view, AttributesManagement turns the seconds since each attribute's last
 * timestamp into whole-point changes. Timestamps are loaded from PlayerPrefs on start and resume,
 * and saved with notifications scheduled on pause and quit.
 */
using UnityEngine;
using System;
using Talvovik.Mechanics;
using Talvovik;
using Talvovik.EntitySystem;

/// <summary>
/// Expects a GameObject named "Talvovik" carrying a TalvovikManager and one named "Pet" in the
/// scene; both are found by name, in Awake and in ChangeSize.
/// </summary>
public class PetogotchiAttributesManager : MonoBehaviour
{
	private TalvovikManager talvovikMgr;

	private Talvovik.Log.Logger log = new Talvovik.Log.ErrorLogger("PetogotchiAttributesManager");

	/// <summary>
	/// Added to the food and happiness rates each interval; ChangeRecoveryModifier sets it to
	/// recoveryModifierBase times level, capped at level 20.
	/// </summary>
	public int recoveryModifier = 1;

	public int recoveryModifierBase = 1;

	public IEntity foodEntity;

	public IEntity healthEntity;

	public IEntity energyEntity;

	public IEntity happinessEntity;

	public IEntity levelEntity;

	public IEntity sizeEntity;

	public IEntity isGrowingEntity;

	public IEntity coinsEntity;

	public IEntity dirtinessEntity;

	public IEntity bodyDirtinessEntity;

	public IEntity expEntity;

	public IEntity coinsModifierEntity;

	public int food;

	public int happiness;

	public int health;

	public int energy;

	public int level;

	public int coins;

	public int dirtiness;

	public int bodyDirtiness;

	public int exp;

	/// <summary>
	/// Holds the value exp had before the latest ChangeExp, so listeners can compare the old and
	/// new values.
	/// </summary>
	public int previousExp;

	public int size;

	public int isGrowing;

	/// <summary>
	/// Timestamps are stored as DateTime.ToBinary values. Each one marks when its attribute last
	/// changed by a whole point, so leftover fractional time carries over to later frames.
	/// </summary>
	private long foodLastUpdate;

	private long healthLastUpdate;

	private long happinessLastUpdate;

	private long energyLastUpdate;

	private long dirtinessLastUpdate;

	/// <summary>
	/// Points per interval, where negative values decay the attribute. Read from each stat's
	/// Recovery child in Awake, then replaced by the Check*Recovery methods on the first change
	/// that calls them.
	/// </summary>
	private int foodRecovery;

	private int healthRecovery;

	private int energyRecovery;

	private int happinessRecovery;

	private int dirtinessRecovery;

	/// <summary>
	/// Energy gained per interval while asleep, set to 50 in Awake.
	/// </summary>
	private int energySleepRecovery;

	/// <summary>
	/// Interval stats give the number of elapsed seconds one unit of rate takes;
	/// AttributesManagement reads them live each frame.
	/// </summary>
	private IStat foodInterval;

	private IStat healthInterval;

	private IStat energyInterval;

	private IStat happinessInterval;

	private IStat dirtinessInterval;

	private IStat sleepStat;

	public IStat SoundEnabledStat;

	public IStat NotificationEnabledStat;

	/// <summary>
	/// Only minSize.x is read, as the base of the level-to-size formula.
	/// </summary>
	public Vector3 minSize = new Vector3(0.6f, 0.6f, 0.6f);

	public Vector3 maxSize = new Vector3(1.1f, 1.1f, 1.1f);

	/// <summary>
	/// True only when the last energy write went above 100 and was clamped; a write of exactly 100
	/// leaves it false.
	/// </summary>
	public bool reachedHundredEnergy;

	/// <summary>
	/// Set true by every Update and false on pause, so ready shows whether a frame has run since
	/// start or the last resume.
	/// </summary>
	private bool pReady;

	public bool ready { get { return pReady; } }

	public bool dirty;

	public bool sleep;

	/// <summary>
	/// Each delegate below is raised by its Trigger method with the cached, already clamped value;
	/// the null check skips raising when nothing has subscribed.
	/// </summary>
	public delegate void HealthChange(int hp);
	public HealthChange onHealthChange;
	private void TriggerOnHealthChange()
	{
		if (onHealthChange != null) {
			onHealthChange(health);
		}
	}

	public delegate void FoodChange(int food);
	public FoodChange onFoodChange;
	private void TriggerOnFoodChange()
	{
		if (onFoodChange != null) {
			onFoodChange(food);
		}
	}

	public delegate void HappinessChange(int happy);
	public HappinessChange onHappinessChange;
	private void TriggerOnHappinessChange()
	{
		if (onHappinessChange != null) {
			onHappinessChange(happiness);
		}
	}

	public delegate void EnergyChange(int ener);
	public EnergyChange onEnergyChange;
	private void TriggerOnEnergyChange()
	{
		if (onEnergyChange != null) {
			onEnergyChange(energy);
		}
	}

	public delegate void SleepChange(bool sleepy);
	public SleepChange onSleepChange;
	private void TriggerOnSleepChange()
	{
		if (onSleepChange != null) {
			onSleepChange(sleep);
		}
	}

	public delegate void CoinsChange(int goldCoins);
	public CoinsChange onCoinsChange;
	private void TriggerOnCoinsChange()
	{
		if (onCoinsChange != null) {
			onCoinsChange(coins);
		}
	}

	public delegate void LevelChange(int lvl);
	public LevelChange onLevelChange;
	private void TriggerOnLevelChange()
	{
		if (onLevelChange != null) {
			onLevelChange(level);
		}
	}

	public delegate void ExpChange(int xp);
	public ExpChange onExpChange;
	private void TriggerOnExpChange()
	{
		if (onExpChange != null) {
			onExpChange(exp);
		}
	}

	public delegate void DirtinessChange(int dirt);
	public DirtinessChange onDirtinessChange;
	private void TriggerOnDirtinessChange()
	{
		if (onDirtinessChange != null) {
			onDirtinessChange(dirtiness);
		}
	}

	public delegate void DirtyBodyChange(bool dirtyb);
	public DirtyBodyChange onDirtyBodyChange;
	private void TriggerOnDirtyBodyChange()
	{
		if (onDirtyBodyChange != null) {
			onDirtyBodyChange(dirty);
		}
	}

	/// <summary>
	/// Energy gained during sleep since the last sleep reward, compared against the
	/// EnergyAcumulated stat in AttributesManagement.
	/// </summary>
	public int acumulatedEnergyCounter;

	/// <summary>
	/// Looks the entity up by path on every access instead of caching it.
	/// </summary>
	public IStat EnergyAcumulated {
		get {
			return EntitySystem.FindEntity("Actions/Params/EnergyAcumulated").Get<IStat>();
		}
	}

	private void Awake()
	{
		// Notifications scheduled at the last pause or quit are dropped, and saved timestamps are
		// loaded before any attribute is read.
		NotificationManager.Instance.CancelAllNotifications();
		talvovikMgr = GameObject.Find("Talvovik").GetComponent<TalvovikManager>();
		TimeCheck();
		
		// Each attribute follows the same pattern: cache the entity and value, then subscribe so
		// later writes to the stat flow through the matching Change method.
		foodEntity = EntitySystem.FindEntity("Stats").FindChild("Attributes").FindChild("Food");
		food = foodEntity.Get<IStat>().Value;
		foodEntity.Get<IStat>().PropertyChanged["Value"].OnChange += delegate(object sender, EventArgs e) {
			this.ChangeFood(((IStat)sender).Value);
		};
		foodRecovery = foodEntity.FindChild("Recovery").Get<IStat>().Value;
		foodInterval = foodEntity.FindChild("Interval").Get<IStat>();

		happinessEntity = EntitySystem.FindEntity("Stats").FindChild("Attributes").FindChild("Happiness");
		happiness = happinessEntity.Get<IStat>().Value;
		happinessEntity.Get<IStat>().PropertyChanged["Value"].OnChange += delegate(object sender, EventArgs e) {
			this.ChangeHappiness(((IStat)sender).Value);
		};
		happinessRecovery = happinessEntity.FindChild("Recovery").Get<IStat>().Value;
		happinessInterval = happinessEntity.FindChild("Interval").Get<IStat>();

		healthEntity = EntitySystem.FindEntity("Stats").FindChild("Attributes").FindChild("Health");
		health = healthEntity.Get<IStat>().Value;
		healthEntity.Get<IStat>().PropertyChanged["Value"].OnChange += delegate(object sender, EventArgs e) {
			this.ChangeHealth(((IStat)sender).Value);
		};
		healthRecovery = healthEntity.FindChild("Recovery").Get<IStat>().Value;
		healthInterval = healthEntity.FindChild("Interval").Get<IStat>();

		energyEntity = EntitySystem.FindEntity("Stats").FindChild("Attributes").FindChild("Energy");
		energy = energyEntity.Get<IStat>().Value;
		energyEntity.Get<IStat>().PropertyChanged["Value"].OnChange += delegate(object sender, EventArgs e) {
			this.ChangeEnergy(((IStat)sender).Value);
		};
		sleepStat = energyEntity.FindChild("Sleeping").Get<IStat>();
		// Sleep mirrors the Sleeping child of Energy, where any nonzero value means asleep.
		sleepStat.PropertyChanged["Value"].OnChange += delegate(object sender, EventArgs e) { ChangeSleep((sender as IStat).Value); };
		if(sleepStat.Value == 0)
		{
			sleep = false;
		}
		else
		{
			sleep = true;
		}
		energyRecovery = energyEntity.FindChild("Recovery").Get<IStat>().Value;
		energySleepRecovery = 50;
		energyInterval = energyEntity.FindChild("Interval").Get<IStat>();

		levelEntity = EntitySystem.FindEntity("Stats").FindChild("Attributes").FindChild("Level");
		level = levelEntity.Get<IStat>().Value;
		levelEntity.Get<IStat>().PropertyChanged["Value"].OnChange += delegate(object sender, EventArgs e) {
			this.ChangeLevel(((IStat)sender).Value);
		};
		// Needs level to be set first; the result feeds the food and happiness rates.
		ChangeRecoveryModifier();

		sizeEntity = EntitySystem.FindEntity("Stats").FindChild("Attributes").FindChild("Size");
		size = sizeEntity.Get<IStat>().Value;
		// Applies the stored size to the Pet transform before subscribing. Since size already
		// equals the argument, the shrink check there leaves IsGrowing alone.
		ChangeSize(size);
		sizeEntity.Get<IStat>().PropertyChanged["Value"].OnChange += delegate(object sender, EventArgs e) {
			this.ChangeSize(((IStat)sender).Value);
		};
	
		isGrowingEntity = EntitySystem.FindEntity("Stats").FindChild("Attributes").FindChild("IsGrowing");
		// Read once here; ChangeLevel checks the stat itself, not this field.
		isGrowing = isGrowingEntity.Get<IStat>().Value;

		coinsEntity = EntitySystem.FindEntity("Stats").FindChild("Attributes").FindChild("Coins");
		coins = coinsEntity.Get<IStat>().Value;
		coinsEntity.Get<IStat>().PropertyChanged["Value"].OnChange += delegate(object sender, EventArgs e) {
			this.ChangeCoins(((IStat)sender).Value);
		};
		// Only the entity is kept; GiveExtraCoins reads the multiplier when it runs.
		coinsModifierEntity = EntitySystem.FindEntity("Stats").FindChild("Attributes").FindChild("CoinsRewardMultiplier");


		// dirtiness caches the stat named Poo, while bodyDirtiness below caches the stat named
		// Dirtiness.
		dirtinessEntity = EntitySystem.FindEntity("Stats").FindChild("Attributes").FindChild("Poo");
		dirtiness = dirtinessEntity.Get<IStat>().Value;
		dirtinessEntity.Get<IStat>().PropertyChanged["Value"].OnChange += delegate(object sender, EventArgs e) {
			this.ChangeDirtiness(((IStat)sender).Value);
		};
		dirtinessRecovery = dirtinessEntity.FindChild("Recovery").Get<IStat>().Value;
		dirtinessInterval = dirtinessEntity.FindChild("Interval").Get<IStat>();

		bodyDirtinessEntity = EntitySystem.FindEntity("Stats").FindChild("Attributes").FindChild("Dirtiness");
		bodyDirtiness = bodyDirtinessEntity.Get<IStat>().Value;
		// Only a value of exactly 1 marks the body dirty; otherwise dirty keeps its default of
		// false.
		if(bodyDirtiness == 1)
		{
			dirty = true;
		}
		bodyDirtinessEntity.Get<IStat>().PropertyChanged["Value"].OnChange += delegate(object sender, EventArgs e) {
			this.ChangeDirty(((IStat)sender).Value);
		};
		
		expEntity = EntitySystem.FindEntity("Stats").FindChild("Attributes").FindChild("CurrentExp");
		exp = expEntity.Get<IStat>().Value;
		// Both start equal, so the first ChangeExp reports the stored value as the previous one.
		previousExp = exp;
		expEntity.Get<IStat>().PropertyChanged["Value"].OnChange += delegate(object sender, EventArgs e) {
			this.ChangeExp(((IStat)sender).Value);
		};

		SoundEnabledStat = EntitySystem.FindEntity("Stats").FindChild("Attributes").FindChild("SoundEnabled").Get<IStat>();
		NotificationEnabledStat = EntitySystem.FindEntity("Stats").FindChild("Attributes").FindChild("NotificationEnabled").Get<IStat>();
	}
		
	/// <summary>
	/// Runs the same steps for each of the five keys. A missing value is set to now. A value later
	/// than now is reset to now so elapsed time cannot go negative. Any other value is used as
	/// saved.
	/// </summary>
	private void TimeCheck()
	{
		if (PlayerPrefs.GetString("FoodLastUpdateTime") != string.Empty) {
			if (Convert.ToInt64 (PlayerPrefs.GetString ("FoodLastUpdateTime")) > DateTime.Now.ToBinary ()) {
				PlayerPrefs.SetString ("FoodLastUpdateTime", DateTime.Now.ToBinary ().ToString ());
				foodLastUpdate = DateTime.Now.ToBinary ();
			} else {
				foodLastUpdate = Convert.ToInt64 (PlayerPrefs.GetString ("FoodLastUpdateTime"));
			}
		}else {
			PlayerPrefs.SetString ("FoodLastUpdateTime", DateTime.Now.ToBinary ().ToString ());
			foodLastUpdate = DateTime.Now.ToBinary ();
		}

		if (PlayerPrefs.GetString("HappinessLastUpdateTime") != string.Empty) {
			if (Convert.ToInt64 (PlayerPrefs.GetString ("HappinessLastUpdateTime")) > DateTime.Now.ToBinary ()) {
				PlayerPrefs.SetString ("HappinessLastUpdateTime", DateTime.Now.ToBinary ().ToString ());
				happinessLastUpdate = DateTime.Now.ToBinary ();
			} else {
				happinessLastUpdate = Convert.ToInt64 (PlayerPrefs.GetString ("HappinessLastUpdateTime"));
			}
		}else {
			PlayerPrefs.SetString ("HappinessLastUpdateTime", DateTime.Now.ToBinary ().ToString ());
			happinessLastUpdate = DateTime.Now.ToBinary ();
		}


		if (PlayerPrefs.GetString ("EnergyLastUpdateTime") != string.Empty) {
			if (Convert.ToInt64 (PlayerPrefs.GetString ("EnergyLastUpdateTime")) > DateTime.Now.ToBinary ()) {
				PlayerPrefs.SetString ("EnergyLastUpdateTime", DateTime.Now.ToBinary ().ToString ());
				energyLastUpdate = DateTime.Now.ToBinary ();
			} else {
				energyLastUpdate = Convert.ToInt64 (PlayerPrefs.GetString ("EnergyLastUpdateTime"));
			}
		}else{
			PlayerPrefs.SetString ("EnergyLastUpdateTime", DateTime.Now.ToBinary ().ToString ());
			energyLastUpdate = DateTime.Now.ToBinary ();
		}

		if (PlayerPrefs.GetString ("HealthLastUpdateTime") != string.Empty) {
			if (Convert.ToInt64 (PlayerPrefs.GetString ("HealthLastUpdateTime")) > DateTime.Now.ToBinary ()) {
				PlayerPrefs.SetString ("HealthLastUpdateTime", DateTime.Now.ToBinary ().ToString ());
				healthLastUpdate = DateTime.Now.ToBinary ();
			} else {
				healthLastUpdate = Convert.ToInt64 (PlayerPrefs.GetString ("HealthLastUpdateTime"));
			}
		}else{
			PlayerPrefs.SetString ("HealthLastUpdateTime", DateTime.Now.ToBinary ().ToString ());
			healthLastUpdate = DateTime.Now.ToBinary ();
		}

		if (PlayerPrefs.GetString ("DirtinessLastUpdateTime") != string.Empty) {
			if (Convert.ToInt64 (PlayerPrefs.GetString ("DirtinessLastUpdateTime")) > DateTime.Now.ToBinary ()) {
				PlayerPrefs.SetString ("DirtinessLastUpdateTime", DateTime.Now.ToBinary ().ToString ());
				dirtinessLastUpdate = DateTime.Now.ToBinary ();
			} else {
				dirtinessLastUpdate = Convert.ToInt64 (PlayerPrefs.GetString ("DirtinessLastUpdateTime"));
			}
		}else{
			PlayerPrefs.SetString ("DirtinessLastUpdateTime", DateTime.Now.ToBinary ().ToString ());
			dirtinessLastUpdate = DateTime.Now.ToBinary ();
		}

	}


	/// <summary>
	/// Attributes stand still during friend view, but their timestamps are not moved, so the time
	/// spent there is applied on the first frame after it ends.
	/// </summary>
	private void Update()
	{
		if(!FriendViewManager.friendView)
		{
			AttributesManagement ();
		}
		pReady = true;
	}
	
	/// <summary>
	/// Clamps to 0..100 and writes the clamped value back to the stat so field and stat agree, then
	/// recomputes the three rates that read food.
	/// </summary>
	public void ChangeFood(int newValue)
	{
		food = newValue;
		if(food > 100)
		{
			foodEntity.Get<IStat>().Value = 100;
			food = 100;
		}
		if(food < 0)
		{
			foodEntity.Get<IStat>().Value = 0;
			food = 0;
		}
		TriggerOnFoodChange();
		CheckHealthRecovery();
		CheckHappinessRecovery();
		CheckEnergyRecovery();
	}
	
	/// <summary>
	/// Only clamps and notifies, because no rate here depends on health.
	/// </summary>
	public void ChangeHealth(int newValue)
	{	
		health = newValue;
		if(health > 100)
		{
			healthEntity.Get<IStat>().Value = 100;
			health = 100;
		}
		if(health < 0)
		{	
			healthEntity.Get<IStat>().Value = 0;
			health = 0;
		}
		TriggerOnHealthChange();
	}

	/// <summary>
	/// The else branches clear reachedHundredEnergy on any write that does not overshoot. Energy
	/// then feeds the health and happiness rates; the energy rate itself does not read energy.
	/// </summary>
	public void ChangeEnergy(int newValue)
	{	
		energy = newValue;
		if(energy > 100)
		{
			reachedHundredEnergy = true;
			energyEntity.Get<IStat>().Value = 100;
			energy = 100;
		}
		else if(energy < 0)
		{	
			reachedHundredEnergy=false;
			energyEntity.Get<IStat>().Value = 0;
			energy = 0;
		}
		else
		{
			reachedHundredEnergy=false;
		}
		TriggerOnEnergyChange();
		CheckHealthRecovery();
		CheckHappinessRecovery();
	}

	/// <summary>
	/// Only flips the flag. AttributesManagement reads sleep to quarter the decay and to switch
	/// energy from decaying to refilling.
	/// </summary>
	public void ChangeSleep(int newValue)
	{
		if(newValue == 0)
		{
			sleep = false;
		}
		else
		{
			sleep = true;
		}
		TriggerOnSleepChange();
	}

	/// <summary>
	/// Happiness feeds the health and energy rates through their checks for zero.
	/// </summary>
	public void ChangeHappiness(int newValue)
	{	
		happiness = newValue;
		if(happiness > 100)
		{	
			happiness = 100;
			happinessEntity.Get<IStat>().Value = 100;	
		}
		if(happiness < 0)
		{
			happiness = 0;
			happinessEntity.Get<IStat>().Value = 0;	
		}
		TriggerOnHappinessChange();
		CheckHealthRecovery();
		CheckEnergyRecovery();
	}

	/// <summary>
	/// Size follows level only while the IsGrowing stat is positive. The recovery modifier is
	/// updated before listeners hear of the new level.
	/// </summary>
	public void ChangeLevel(int newValue)
	{
		level = newValue;
		if(isGrowingEntity.Get<IStat>().Value > 0)
		{
			ChangeSize();
		}
		ChangeRecoveryModifier();
		TriggerOnLevelChange();
	}

	public void ChangeExp(int newValue)
	{
		previousExp = exp;
		exp = newValue;
		TriggerOnExpChange();
	}
	
	/// <summary>
	/// Adds only the part above baseCoins. With baseCoins 10 and multiplier 3 the reward is 30 - 10
	/// = 20. A multiplier of 1 gives 0, and zero or negative baseCoins give 0.
	/// </summary>
	public void GiveExtraCoins(int baseCoins)
	{
		Debug.Log("Coins Modifier =  " +  coinsModifierEntity.Get<IStat>().Value);
		
		int reward = 0;
		if(baseCoins > 0)
		{
			reward = (baseCoins * coinsModifierEntity.Get<IStat>().Value) - baseCoins;
		}
		coinsEntity.Get<IStat>().Value += reward;	
	}
	
	/// <summary>
	/// The floor at zero is applied only to the cached field and the delegate argument; unlike the
	/// other Change methods, the stat itself is not rewritten.
	/// </summary>
	public void ChangeCoins(int newValue)
	{
		coins = newValue;
		if(coins < 0)
		{
			coins = 0;
		}
		TriggerOnCoinsChange();
	}

	/// <summary>
	/// The upper bound comes from the Max child of the Poo stat, read on each call; both bounds are
	/// written back to the stat.
	/// </summary>
	public void ChangeDirtiness(int newValue)
	{
		dirtiness = newValue;
		if(dirtiness < 0)
		{
			dirtiness = 0;
			dirtinessEntity.Get<IStat>().Value = 0;
		}
		if(dirtiness > dirtinessEntity.FindChild("Max").Get<IStat>().Value)
		{
			dirtiness = dirtinessEntity.FindChild("Max").Get<IStat>().Value;
			dirtinessEntity.Get<IStat>().Value = dirtinessEntity.FindChild("Max").Get<IStat>().Value;
		}
		TriggerOnDirtinessChange();
	}

	/// <summary>
	/// When the body goes from dirty to clean, the dirtiness timer restarts, so time already
	/// elapsed is not turned into new dirtiness. Only a value of 1 counts as dirty.
	/// </summary>
	public void ChangeDirty(int newValue)
	{
		bodyDirtiness = newValue;
		if(dirty && newValue == 0)
		{
			dirtinessLastUpdate = DateTime.Now.ToBinary();
		}

		if(newValue == 1)
		{
			dirty = true;
		}
		else
		{
			dirty = false;
		}
		TriggerOnDirtyBodyChange();
		CheckHealthRecovery();
		CheckHappinessRecovery();
		
	}

	/// <summary>
	/// Rebuilds the rate from zero on each call, so penalties never stack across calls. Food under
	/// 15 costs 3, a dirty body 5, energy under 15 costs 3 and zero happiness 1. A hungry, dirty
	/// pet gets -8, which AttributesManagement divides by 3 to -2.
	/// </summary>
	public void CheckHealthRecovery()
	{
		healthRecovery = 0;
		if(food < 15)
		{
			healthRecovery -= 3;
		}
		if(dirty)
		{
			healthRecovery -= 5;
		}
		if(energy < 15)
		{
			healthRecovery -= 3;
		}
		if(happiness == 0)
		{
			healthRecovery -= 1;
		}
	}
	
	/// <summary>
	/// A base loss of 31, made worse by hunger (5), a dirty body (1) and low energy (1).
	/// recoveryModifier is added later: at level 10 with base 1, a hungry pet loses -36 + 10 = -26
	/// per interval.
	/// </summary>
	public void CheckHappinessRecovery()
	{
		happinessRecovery = -31;
		if(food < 15)
		{
			happinessRecovery -= 5;
		}
		if(dirty)
		{
			happinessRecovery -= 1;
		}
		if(energy < 15)
		{
			happinessRecovery -= 1;
		}
	}
	
	/// <summary>
	/// Awake energy loss is 22, plus 5 when hungry and 3 when happiness is zero. recoveryModifier
	/// is not applied to energy.
	/// </summary>
	public void CheckEnergyRecovery()
	{
		energyRecovery = -22;
		if(food < 15)
		{
			energyRecovery -= 5;
		}
		if(happiness == 0)
		{
			energyRecovery -= 3;
		}
	}

	public void ChangeSize()
	{
		SetSize(level);
	}

	/// <summary>
	/// Clamps to 60..110 and writes the clamped value back to the stat only outside friend view.
	/// The Pet's scale is size/100, so 85 gives 0.85.
	/// </summary>
	public void ChangeSize(int newValue)
	{
		// The inner if is the whole body of the outer one: IsGrowing is cleared only when the new
		// size is smaller and friend view is off.
		if (size > newValue)
		if (!FriendViewManager.friendView)
			{
				isGrowingEntity.Get<IStat>().Value = 0;
			}
		size = newValue;
		if(size > 110)
		{
			size = 110;
			if (!FriendViewManager.friendView)
			{
				sizeEntity.Get<IStat>().Value = size;
			}
		}
		else if(size < 60)
		{
			size = 60;
			if (!FriendViewManager.friendView)
			{
				sizeEntity.Get<IStat>().Value = size;
			}
		}

		GameObject
			.Find("Pet")
			.transform.localScale = Vector3.one * (size / 100f);
	}

	/// <summary>
	/// Uses the same formula as SetSize: minSize.x plus 0.025 per level, as a percentage truncated
	/// to int. Level 0 gives 60 and level 8 gives 80.
	/// </summary>
	public int CalculateSizeByLevel(int lev)
	{
		return (int)((minSize.x + (0.025f * lev)) * 100f);
	}

	/// <summary>
	/// Below level 20 the pet grows along the formula. From 20 on, it is fixed at 110 and IsGrowing
	/// is cleared. The size stat's Value subscription from Awake routes the new value to
	/// ChangeSize, which applies the scale.
	/// </summary>
	public void SetSize(int lev)
	{
		if(lev < 20)
		{	
			
			isGrowingEntity.Get<IStat>().Value = 1;
			sizeEntity.Get<IStat>().Value = (int)((minSize.x + (0.025f * lev)) * 100f); 
		}
		else
		{   
			isGrowingEntity.Get<IStat>().Value = 0;
			sizeEntity.Get<IStat>().Value = 110; 
        }
	}


	/// <summary>
	/// Level 7 with base 1 gives 7, and each level from 20 up gives 20 times base.
	/// </summary>
	public void ChangeRecoveryModifier()
	{
		if(level < 20)
		{	
			recoveryModifier = recoveryModifierBase * level; 
		}
		else
		{   
			recoveryModifier = recoveryModifierBase * 20; 
        }
	}

	/// <summary>
	/// Each attribute's change is elapsed seconds divided by its Interval, times its rate,
	/// quartered while asleep and rounded. A decaying attribute is written, and its timestamp
	/// reset, only once the change reaches -1 or less. Example: rate -20 plus modifier 5 gives -15;
	/// with interval 600 and 200 s elapsed the change is -5.
	/// </summary>
	public void AttributesManagement()
	{
		long elapsedTimeHealth = (DateTime.Now.ToBinary() - healthLastUpdate) / TimeSpan.TicksPerSecond;
		long elapsedTimeEnergy = (DateTime.Now.ToBinary() - energyLastUpdate) / TimeSpan.TicksPerSecond;
		long elapsedTimeFood = (DateTime.Now.ToBinary() - foodLastUpdate) / TimeSpan.TicksPerSecond;
		long elapsedTimeHappiness = (DateTime.Now.ToBinary() - happinessLastUpdate) / TimeSpan.TicksPerSecond;
		long elapsedTimeDirty = (DateTime.Now.ToBinary() - dirtinessLastUpdate) / TimeSpan.TicksPerSecond;
				
		double change;
		
		if(!sleep)
		{
			change = (((double)elapsedTimeFood / (double)foodInterval.Value) * (foodRecovery + recoveryModifier));
		}
		else
		{
			change = (((double)elapsedTimeFood / (double)foodInterval.Value)) * (foodRecovery + recoveryModifier) / 4;
		}

		// Mathf.RoundToInt rounds halves to even, so -0.5 becomes 0 and waits for more time, while
		// -1.5 becomes -2.
		int wholeChange = Mathf.RoundToInt ((float)change);
		// If recoveryModifier makes the food rate zero or positive, food is never changed here and
		// its timestamp stays put.
		if(wholeChange <= -1)
		{
			foodEntity.Get<IStat>().Value += wholeChange;
			foodLastUpdate = DateTime.Now.ToBinary();
		}
		
		if(!sleep)
		{
			change = (((double)elapsedTimeHappiness / (double)happinessInterval.Value)) * (happinessRecovery + recoveryModifier);
		}
		else
		{
			change = (((double)elapsedTimeHappiness / (double)happinessInterval.Value)) * (happinessRecovery + recoveryModifier) / 4;
		}
				
		wholeChange = Mathf.RoundToInt ((float)change);
		if(wholeChange <= -1)
		{
			happinessEntity.Get<IStat>().Value += wholeChange;
			happinessLastUpdate = DateTime.Now.ToBinary();
		}
		
		// Integer division truncates toward zero: -3 and -5 both become -1, -8 becomes -2, and a
		// rate of 0 leaves health untouched. Health gets no recoveryModifier.
		int currentHealthRecovery = healthRecovery / 3;

		if(!sleep)
		{
			change = (((double)elapsedTimeHealth / (double)healthInterval.Value)) * currentHealthRecovery;
		}
		else
		{
			change = (((double)elapsedTimeHealth / (double)healthInterval.Value)) * currentHealthRecovery / 4;
		}

		wholeChange = Mathf.RoundToInt ((float)change);
		if(wholeChange <= -1)
		{
			healthEntity.Get<IStat>().Value += wholeChange;
			healthLastUpdate = DateTime.Now.ToBinary();
		}
		

		
		// Awake, energy decays like the others. Asleep, it rises by energySleepRecovery per
		// interval while below 100. At 100 or more the timestamp is moved to now, so time slept at
		// full energy is not banked.
		if(!sleep)
		{
			change = (((double)elapsedTimeEnergy / (double)energyInterval.Value)) * (energyRecovery);
			wholeChange = Mathf.RoundToInt ((float)change);
			if(wholeChange <= -1)
			{
				energyEntity.Get<IStat>().Value += wholeChange;
				energyLastUpdate = DateTime.Now.ToBinary();
			}
		}
		else
		{
			change = (((double)elapsedTimeEnergy / (double)energyInterval.Value)) * (energySleepRecovery);
			wholeChange = Mathf.RoundToInt ((float)change);
            if (energyEntity.Get<IStat>().Value < 100)
            {
                if (wholeChange >= 1)
                {
                    energyEntity.Get<IStat>().Value += wholeChange;
                    energyLastUpdate = DateTime.Now.ToBinary();

                    // Each gained point counts toward the sleep reward. When the count reaches the
                    // EnergyAcumulated stat and reachedHundredEnergy is false, ActionSleep runs,
                    // extra coins from its Coins reward are added and the count restarts.
                    acumulatedEnergyCounter += wholeChange;
                    if (acumulatedEnergyCounter >= EnergyAcumulated.Value && !reachedHundredEnergy)
                    {
                        talvovikMgr.doAction("ActionSleep");
                        GiveExtraCoins(GameMechanics.FindRewardValueByStat(talvovikMgr.entityActions.FindChild("ActionSleep"), "Coins"));
                        acumulatedEnergyCounter = 0;
                    }
                }
            }
            else
            {
                energyLastUpdate = DateTime.Now.ToBinary();
            }
		}	

		// Dirtiness grows instead of decaying, so it fires at +1 or more. Each gain resets its
		// interval to a random whole number from 14400 to 17999, since Random.Range excludes the
		// int maximum.
		change = (((double)elapsedTimeDirty / (double)dirtinessInterval.Value)) * dirtinessRecovery;
		wholeChange = Mathf.RoundToInt ((float)change);
		if(wholeChange >= 1)
		{
			dirtinessInterval.Value = UnityEngine.Random.Range(14400,18000);
			dirtinessEntity.Get<IStat>().Value += wholeChange;
			dirtinessLastUpdate = DateTime.Now.ToBinary();
		}
	}
	
	//Pause & Save
	
	void OnApplicationPause(bool pause){
		
		// On resume the notifications scheduled at pause are cancelled, and timestamps are
		// reloaded from PlayerPrefs, which also pulls any future-dated value back to now.
		if(!pause){
			NotificationManager.Instance.CancelAllNotifications();
			TimeCheck();
		}
		else
		{
			// Timestamps are saved before notifications are scheduled; SetAttributesNotification
			// only reads the stats.
			pReady = false;
			SaveTimeUpdates();
			SetAttributesNotification();
		}
	}
	
	/// <summary>
	/// Same save and schedule as pausing, without changing ready.
	/// </summary>
	void OnApplicationQuit (){

		SaveTimeUpdates();
		SetAttributesNotification();
	}

	/// <summary>
	/// Estimates seconds until the attribute reaches zero from its stored Recovery child, not from
	/// the recomputed rate fields. The formula is value / |recovery| × interval, so food 60,
	/// recovery -20 and interval 600 give 1800. Asleep, it returns 12 intervals; a recovery of 0
	/// returns 0.
	/// </summary>
	int GetRemainingTimeUntilZero(IEntity entity)
	{
		int interval = entity.FindChild("Interval").Get<IStat>().Value;
		if (entity.FindChild("Recovery").Get<IStat>().Value != 0)
		{
			if(sleepStat.Value != 0)
			{
				return interval * 12;
			}
			else
				return Convert.ToInt32((float)entity.Get<IStat>().Value / (float)Math.Abs(entity.FindChild("Recovery").Get<IStat>().Value) * interval);
		}
		else
			return 0;
	}

	/// <summary>
	/// Cancels everything first so only one set of alarms is pending. With notifications on, each
	/// alarm fires at its estimated time to zero. The energy alarm while asleep, and every alarm
	/// when notifications are off, is pushed later by the same 63072000 offset.
	/// </summary>
	public void SetAttributesNotification()
	{
		NotificationManager.Instance.CancelAllNotifications();

		if(NotificationEnabledStat.Value == 1)
		{
            if (sleepStat.Value == 0)
            {
                PetogotchiNotificationManager.SetNotificationByCode(PetogotchiNotificationManager.ENERGYICON, GetRemainingTimeUntilZero(energyEntity), 1, PetogotchiNotificationManager.ENERGYALARM);
            }
            else
            {
                PetogotchiNotificationManager.SetNotificationByCode(PetogotchiNotificationManager.ENERGYICON, GetRemainingTimeUntilZero(energyEntity) + 63072000, 1, PetogotchiNotificationManager.ENERGYALARM);      //Cancel notification if pet sleeping 
            }

			PetogotchiNotificationManager.SetNotificationByCode(PetogotchiNotificationManager.HUNGERICON, GetRemainingTimeUntilZero(foodEntity), 1, PetogotchiNotificationManager.HUNGERALARM);
			PetogotchiNotificationManager.SetNotificationByCode(PetogotchiNotificationManager.HAPPINESSICON, GetRemainingTimeUntilZero(happinessEntity), 2, PetogotchiNotificationManager.HAPPINESSALARM);
			PetogotchiNotificationManager.SetNotificationByCode(PetogotchiNotificationManager.HEALTHICON, GetRemainingTimeUntilZero(healthEntity), 2, PetogotchiNotificationManager.HEALTHALARM);
		}
		else
		{
			PetogotchiNotificationManager.SetNotificationByCode(PetogotchiNotificationManager.ENERGYICON, GetRemainingTimeUntilZero(energyEntity)+63072000, 1, PetogotchiNotificationManager.ENERGYALARM);
			PetogotchiNotificationManager.SetNotificationByCode(PetogotchiNotificationManager.HUNGERICON, GetRemainingTimeUntilZero(foodEntity)+63072000, 1, PetogotchiNotificationManager.HUNGERALARM);
			PetogotchiNotificationManager.SetNotificationByCode(PetogotchiNotificationManager.HAPPINESSICON, GetRemainingTimeUntilZero(happinessEntity)+63072000, 2, PetogotchiNotificationManager.HAPPINESSALARM);
			PetogotchiNotificationManager.SetNotificationByCode(PetogotchiNotificationManager.HEALTHICON, GetRemainingTimeUntilZero(healthEntity)+63072000, 2, PetogotchiNotificationManager.HEALTHALARM);
		}
	}
	
	//Save attributes update times
	
	public	void SaveTimeUpdates()
	{
		PlayerPrefs.SetString("FoodLastUpdateTime", foodLastUpdate.ToString());
		PlayerPrefs.SetString("HappinessLastUpdateTime", happinessLastUpdate.ToString());
		PlayerPrefs.SetString("EnergyLastUpdateTime", energyLastUpdate.ToString());
		PlayerPrefs.SetString("HealthLastUpdateTime", healthLastUpdate.ToString());
		PlayerPrefs.SetString("DirtinessLastUpdateTime", dirtinessLastUpdate.ToString());
	}
}
