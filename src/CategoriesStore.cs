/*
 * The question categories the master sends once after login (or the game server fetches for its
 * room). Init keeps them and tells whoever waits on OnCategoriesInitialized.
 */
using System;
using System.Collections.Generic;
using IxnoTec.Protocol;

public static class CategoriesStore
{
    public static event Action OnCategoriesInitialized;

    private static List<Category> _categories;

    public static void Init(List<Category> categories)
    {
        _categories = categories;
        if (OnCategoriesInitialized != null)
        {
            OnCategoriesInitialized();
        }
    }

    public static bool IsInitialized()
    {
        return _categories != null;
    }

    public static int[] GetAllIds()
    {
        return _categories.ConvertAll(c => c.Id).ToArray();
    }

    public static string[] GetAllNames()
    {
        return _categories.ConvertAll(c => c.Name).ToArray();
    }

    public static int GetIdByName(string name)
    {
        return _categories.Find(c => c.Name == name).Id;
    }
}
