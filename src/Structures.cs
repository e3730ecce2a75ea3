/*
 * Declares the shared placement vocabulary: a serializable prefab holder, the grid cell kinds, and
 * the variant enums for faculties, decorations, dormitories and practice sites.
 */
using SYMENIA;
using System; 
using UnityEngine;

[System.Serializable]
public struct StructurePrefabs
{
    public GameObject prefab;
}

public enum CellType
{
    Empty,
    Road,
    Faculty,
    Dormitory,
    Decoration,
    None
}

public enum FacultyType
{
    CorpA,
    CorpB,
    CorpD,
    CorpE,
    CorpMed
}

public enum DecorationType
{
    Lantern,
    Sakura,
    SCM,
    ZENTEZA_Logo
}

public enum DormitoryType
{
    C1,
    C2,
    C3,
    C4
}

public enum PracticeType
{
    Assist,
    CasaCultura,
    Liceu,
    Spital
}
