using System.Collections.Generic;

/// <summary>
/// Holds the body parts that are not on a body, kept per inventory type in the order they were added.
/// </summary>
public static class PartInventory
{
    public enum Type
    {
        Freezer,
    }

    static Dictionary<Type, List<BodyPart>> inventories = new Dictionary<Type, List<BodyPart>>();

    static List<BodyPart> GetInventory(Type type)
    {
        if (!inventories.ContainsKey(type))
        {
            inventories[type] = new List<BodyPart>();
        }
        return inventories[type];
    }

    public static void addPart(BodyPart part, Type type)
    {
        GetInventory(type).Add(part);
    }

    public static void removePart(BodyPart part, Type type)
    {
        GetInventory(type).Remove(part);
    }

    public static List<BodyPart> findParts(System.Predicate<BodyPart> match, Type type)
    {
        return GetInventory(type).FindAll(match);
    }
}
