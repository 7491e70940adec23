/*
 * Reads the exp wave table (Resources/Asset/ExpConfig.txt): one wave per line, each a list of
 * "exp:count" pairs apart by spaces, i.e. count items worth exp each.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Configuration
{
    public class ExpConfig
    {
        /// <summary>
        /// Exp and Count are parallel lists: entry i of each comes from the same pair, so "10:3
        /// 20:1" gives Exp [10, 20] and Count [3, 1].
        /// </summary>
        public IList<int> Exp = new List<int>();
        public IList<int> Count = new List<int>();
    }
}

public class ExpConfigLoader
{
    private static ExpConfigLoader _instance;
    private List<Configuration.ExpConfig> _configs = new List<Configuration.ExpConfig>();

    public static ExpConfigLoader getInstance()
    {
        if (_instance == null)
        {
            _instance = new ExpConfigLoader();
        }
        return _instance;
    }

    /// <summary>
    /// A fresh list replaces the old one before parsing starts. A pair without a colon, or with a
    /// part that is not an integer, throws and leaves only the waves read before it.
    /// </summary>
    public void load(byte[] bytes)
    {
        _configs = new List<Configuration.ExpConfig>();
        foreach (string line in Encoding.UTF8.GetString(bytes).Split('\n'))
        {
            // Splitting on '\r' as well handles CRLF files, and a blank line gives no pairs and
            // adds no wave.
            string[] pairs = line.Split(new char[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            if (pairs.Length == 0)
            {
                continue;
            }
            Configuration.ExpConfig config = new Configuration.ExpConfig();
            foreach (string pair in pairs)
            {
                string[] values = pair.Split(':');
                config.Exp.Add(int.Parse(values[0]));
                config.Count.Add(int.Parse(values[1]));
            }
            _configs.Add(config);
        }
    }

    /// <summary>
    /// A later load swaps in a new list, so a reference held from here keeps the older waves.
    /// </summary>
    public List<Configuration.ExpConfig> getAllCachedConfig()
    {
        return _configs;
    }
}
