/*
 * Records a placed structure's ID and model, plus a nullable type field for each category.
 */
using UnityEngine;

public class StructureInstance
{
    public int ID;
    public StructureModel model;

    public FacultyType? facultyType;
    public DormitoryType? dormitoryType;
    public DecorationType? decorationType;
    public PracticeType? practiceType;
}
