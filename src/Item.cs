/*
 * Plain item entry; its type alone separates it from sets and treasures.
 */
using UnityEngine;
using System;
using Opencoding.Console;
using Opencoding.CommandHandlers;

[Serializable]
public class Item : Entity {

}
