using System;
using System.Collections.Generic;

namespace ReClassifiedWheels
{
    /// <summary>
    /// The race's fixed factors, one setting of the race table's RaceFactorSetting, by name.
    /// </summary>
    public class RaceStaticFactors
    {
        public readonly Dictionary<string, float> factors = new Dictionary<string, float>();

        public RaceStaticFactors(Dictionary<string, object> _setting)
        {
            foreach (KeyValuePair<string, object> factor in _setting)
            {
                this.factors[factor.Key] = Convert.ToSingle(factor.Value);
            }
        }
    }
}
