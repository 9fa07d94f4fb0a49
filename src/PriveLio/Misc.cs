/*
 * Item and price kinds, plus locale codes. MAX_LOCALE comes after DE (4), so it equals the locale
 * count, 5.
 */
using UnityEngine;
using System;
using PriveLio;
using PriveLio.Diagnostics;
using PriveLio.Json;

namespace PriveLio
{
    public enum ItemType
    {
        Cash2Item,
        Action2Item,
    }

    public enum PriceType
    {
        Cash,
        Action,
    }
}

public enum LocaleType
{
    EN = 0,
    SE,
    DK,
    NO,
    DE,

    MAX_LOCALE
}
