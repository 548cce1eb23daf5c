/*
 * Reads database connection settings from a JSON text asset under Resources and caches them on the
 * instance. Each getter loads the cache on first use while _config is null, so the asset is parsed
 * once and then shared by all accessors. Awake forces that load early by building the connection
 * string and discarding it.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "IxnoTec/Configs/Database")]
public class DatabaseConfig : ScriptableObject
{
    /// <summary>
    /// Field names must match the JSON keys, since JsonUtility maps by name; absent keys keep their
    /// defaults, null strings and Port 0.
    /// </summary>
    private class DBConfigInfo
    {
        public string UserName;
        public string Password;
        public string DBName;
        public string Host;
        public int Port;
    }

    private DBConfigInfo _config;
    private const string _configPath = "Configs/DBConfig";

    public DatabaseConfig()
    {
    }

    public void Awake()
    {
        GetConnectionString();
    }

    public string GetConnectionString()
    {
        if (_config == null)
        {
            LoadConfigFile();
        }

        // Example: Host db, Port 3306, user app and database quiz give
        // "Server=db;Port=3306;Uid=app;Pwd=...;Database=quiz;".
        return string.Format("Server={0};Port={1};Uid={2};Pwd={3};Database={4};",
            _config.Host, _config.Port, _config.UserName, _config.Password, _config.DBName);
    }

    public string GetHost()
    {
        if (_config == null)
        {
            LoadConfigFile();
        }

        return _config.Host;
    }

    public string GetUserName()
    {
        if (_config == null)
        {
            LoadConfigFile();
        }

        return _config.UserName;
    }

    public string GetPassword()
    {
        if (_config == null)
        {
            LoadConfigFile();
        }

        return _config.Password;
    }

    public string GetDatabaseName()
    {
        if (_config == null)
        {
            LoadConfigFile();
        }

        return _config.DBName;
    }

    public int GetPort()
    {
        if (_config == null)
        {
            LoadConfigFile();
        }

        return _config.Port;
    }

    private void LoadConfigFile()
    {
        TextAsset file = null;
        try
        {
            // A missing asset makes Resources.Load return null, so reading file.text throws and
            // the general handler logs it. Every handler rethrows, which leaves _config null, so
            // the next getter tries to load again.
            file = Resources.Load<TextAsset>(_configPath);
            _config = JsonUtility.FromJson<DBConfigInfo>(file.text);
        }
        catch (System.IO.IOException ex)
        {
            Debug.LogError("Config not found in " + _configPath);
            throw ex;
        }
        catch (System.ArgumentException ex)
        {
            Debug.LogError("JSON parse error, struct is broken");
            throw ex;
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
            throw ex;
        }
    }
}
