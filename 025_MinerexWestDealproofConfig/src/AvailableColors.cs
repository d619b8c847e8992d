/*
 * Typed collection of AvailableColor configuration elements, keyed by Name; the configuration
 * system builds each child through CreateNewElement. Setting an index removes any element already
 * there, then inserts the new one at that position.
 */
namespace Minerex.West.Dealproof.Config;
using System.Configuration;

public class AvailableColors : ConfigurationElementCollection
{
    public AvailableColor this[int index]
    {
        get
        {
            return BaseGet(index) as AvailableColor;
        }
        set
        {
            if (BaseGet(index) != null)
            {
                BaseRemoveAt(index);
            }
            base.BaseAdd(index, value);
        }
    }

    protected override ConfigurationElement CreateNewElement()
    {
        return new AvailableColor();
    }

    protected override object GetElementKey(ConfigurationElement element)
    {
        return ((AvailableColor)element).Name;
    }
}
