/*
 * Defines a serializable user record and a ScriptableObject asset, created from the Assets menu,
 * that holds a list of these records.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UserInfo
{
    public string name;
    public string system;
    public int time;
}

[CreateAssetMenu(fileName = "Users List", menuName = "Users List", order = 51)]
public class UsersList : ScriptableObject
{
    public List<UserInfo> users = new List<UserInfo>();
}
