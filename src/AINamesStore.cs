/*
 * The names the AI opponent plays under: the tutorial opponent's and the ones a normal duel draws
 * from.
 */
using UnityEngine;

public class AINamesStore : ScriptableObject
{
    [SerializeField]
    private string _levRomanovName;
    [SerializeField]
    private string[] _names;

    public string LevRomanovName()
    {
        return _levRomanovName;
    }

    public string GetRandomName()
    {
        return _names[Random.Range(0, _names.Length)];
    }
}
