/*
 * Keeps one upgrade's value, level and next price as a ScriptableObject and persists them in
 * PlayerPrefs as the string "price,level,value". The key is PrefKey, which the subclasses assign
 * in their Save and Load overrides. OnEnable hooks Reset to the level-reset event and loads the
 * saved state, while Increase and Decrease change the value and save at once.
 */
using System.Globalization;
using System.Text;
using GameAssets.Scripts;
using ScriptableObjectArchitecture;
using UnityEngine;
using Framework.Game.Currency;

public class Upgrade : ScriptableObject, ISkill
{
    public float CurrentValue { get; set; }
    public int CurrentLevel { get; set; }
    protected string PrefKey;
    public int RequiredUpgradeCurrency { get; set; }
    [SerializeField] protected GameConfigs Configs;
    [SerializeField] private GameEvent onLevelReset;
    [SerializeField] private Currency currency;

    private void OnEnable()
    {
        onLevelReset.AddListener(Reset);
        
        // Load runs right after this and replaces the price with the saved or default one.
        if(RequiredUpgradeCurrency==0)
        {
            RequiredUpgradeCurrency = Configs.RequiredUpdateCurrency;
        }
        
        Load();
    }


    public virtual void Increase(float increaseValue, bool isEarnFree)
    {
        CurrentValue += increaseValue;

        if (!isEarnFree)
        {
            currency.AddCurrency(-RequiredUpgradeCurrency);
        }
        // The price grows by the config step times the level before the level is incremented: with
        // a step of 10, price 10 at level 1 becomes 20 at level 2, then 40 at level 3.
        RequiredUpgradeCurrency += (Configs.RequiredUpdateCurrency*CurrentLevel);
        CurrentLevel++;
        Save();
    }

    public void Decrease(float decareaseValue)
    {
        CurrentValue -= decareaseValue;
        Save();
    }
    
    public virtual void Save()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append($"{RequiredUpgradeCurrency},");
        stringBuilder.Append($"{CurrentLevel},");
        // Invariant culture keeps the decimal point a period, so it never clashes with the comma
        // separator when Load splits the string.
        stringBuilder.Append(string.Format(CultureInfo.InvariantCulture, "{0}", CurrentValue));
        
        PlayerPrefs.SetString(PrefKey, stringBuilder.ToString());
    }

    public virtual void Load()
    {
       // With no saved entry, the default gives the base price, level 1 and value 0.
       var values=PlayerPrefs.GetString(PrefKey, $"{Configs.RequiredUpdateCurrency},1,0").Split(',');
       RequiredUpgradeCurrency = int.Parse(values[0]);
       CurrentLevel = int.Parse(values[1]);
       CurrentValue = float.Parse(values[2], CultureInfo.InvariantCulture);
    }

    public void Reset()
    {
        CurrentValue = 0;
        CurrentLevel = 1;

        RequiredUpgradeCurrency = Configs.RequiredUpdateCurrency;
        
        Save();
    }

    private void OnDisable()
    {
        onLevelReset.RemoveListener(Reset);
    }
}
