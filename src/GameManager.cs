/*
 * Wires the interface's build buttons to grid clicks and turns placed buildings into running
 * totals of money, students and reputation. Start subscribes each button event to a handler. That
 * handler first clears every mouse callback and then attaches one placement or delete action, so
 * only one tool answers clicks at a time. Each frame, Update reads per-type building counts from
 * the placement manager, multiplies them by fixed per-second rates and scales the result by frame
 * time. It then sends the floored totals to the interface and tells the camera whether a tool is
 * active.
 */
using SYMENIA;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public CameraMovement cameraMovement;
    public RoadManager roadManager;
    public InputManager inputManager;
    public UIController uiController;
    public StructureManager structureManager;
    /// <summary>
    /// Totals are kept as floats so small per-frame gains accumulate; money starts at 100 and the
    /// others at zero.
    /// </summary>
    public float moneyF = 100;
    public float studentsF;
    public float reputationF;

    /// <summary>
    /// Whole-number copies of the float totals, refreshed every frame only for display.
    /// </summary>
    private int currentMoney;
    private int currentStudents;
    private int currentReputation;

    private bool buildMode = false;
    void Start()
    {
        uiController.OnRoadPlacement += RoadPlacementHandler;

        // Each lambda captures its building type, so one handler method serves every variant of a
        // category.
        uiController.OnC1Placement += () => DormitoryPlacementHandler(DormitoryType.C1);
        uiController.OnC2Placement += () => DormitoryPlacementHandler(DormitoryType.C2);
        uiController.OnC3Placement += () => DormitoryPlacementHandler(DormitoryType.C3);
        uiController.OnC4Placement += () => DormitoryPlacementHandler(DormitoryType.C4);

        uiController.OnCorpAPlacement += () => FacultyPlacementHandler(FacultyType.CorpA);
        uiController.OnCorpBPlacement += () => FacultyPlacementHandler(FacultyType.CorpB);
        uiController.OnCorpDPlacement += () => FacultyPlacementHandler(FacultyType.CorpD);
        uiController.OnCorpEPlacement += () => FacultyPlacementHandler(FacultyType.CorpE);
        uiController.OnCorpMedPlacement += () => FacultyPlacementHandler(FacultyType.CorpMed);

        uiController.OnDelete += () => DeleteHandler();

        uiController.OnLanternPlacement += () => DecorationPlacementHandler(DecorationType.Lantern);
        uiController.OnSakuraPlacement += () => DecorationPlacementHandler(DecorationType.Sakura);
        uiController.OnSCMPlacement += () => DecorationPlacementHandler(DecorationType.SCM);
        uiController.OnZENTEZALogoPlacement += () => DecorationPlacementHandler(DecorationType.ZENTEZA_Logo);

        uiController.OnAssistPlacement += () => PracticePlacementHandler(PracticeType.Assist);
        uiController.OnCasaCulturaPlacement += () => PracticePlacementHandler(PracticeType.CasaCultura);
        uiController.OnLiceuPlacement += () => PracticePlacementHandler(PracticeType.Liceu);
        uiController.OnSpitalPlacement += () => PracticePlacementHandler(PracticeType.Spital);
    }

    /// <summary>
    /// Clearing first keeps an earlier placement tool from also firing on the same click.
    /// </summary>
    private void DeleteHandler()
    {
        ClearInputActions();
        Debug.Log("Clicked delete");
        inputManager.OnMouseClick += (position) =>
        {
            structureManager.DeleteStructure(position);
        };
    }

    /// <summary>
    /// Practice sites and decorations get explicit 1 by 1 arguments, while faculties and
    /// dormitories are placed without size arguments.
    /// </summary>
    private void PracticePlacementHandler(PracticeType type)
    {
        ClearInputActions();
        inputManager.OnMouseClick += (position) =>
        {
            structureManager.PlacePractice(position, type, 1, 1);
        };
    }

    private void DecorationPlacementHandler(DecorationType type)
    {
        ClearInputActions();
        inputManager.OnMouseClick += (position) =>
        {
            structureManager.PlaceDecoration(position, type, 1, 1);
        };
    }

    private void FacultyPlacementHandler(FacultyType type)
    {
        ClearInputActions();
        inputManager.OnMouseClick += (position) =>
        {
            structureManager.PlaceFaculty(position, type);
        };
    }

    private void DormitoryPlacementHandler(DormitoryType type)
    {
        ClearInputActions();
        inputManager.OnMouseClick += (position) =>
        {
            structureManager.PlaceDormitory(position, type);
        };
    }

    /// <summary>
    /// Roads answer both click and hold, so dragging keeps placing, and mouse release hands over to
    /// FinishPlacingRoad.
    /// </summary>
    private void RoadPlacementHandler()
    {
        ClearInputActions();
        inputManager.OnMouseClick += roadManager.PlaceRoad;
        inputManager.OnMouseHold += roadManager.PlaceRoad;
        inputManager.OnMouseUp += roadManager.FinishPlacingRoad;
    }

    /// <summary>
    /// Assigning null drops every subscriber at once, the shared reset step for all tools and for
    /// Escape.
    /// </summary>
    public void ClearInputActions()
    {
        inputManager.OnMouseClick = null;
        inputManager.OnMouseHold = null;
        inputManager.OnMouseUp = null;
    }

    void Update()
    {
        // Escape leaves any tool, so clicks stop building or deleting, and it cancels a camera
        // drag in progress.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ClearInputActions();
            cameraMovement.CancelDrag();
        }

        // Only click and hold callbacks mark build mode; a mouse-up callback alone does not.
        if (inputManager.OnMouseClick != null || inputManager.OnMouseHold != null)
        {
            buildMode = true;
        }
        else
        {
            buildMode = false;
        }

        cameraMovement.Movement(buildMode);

        // Check how much money/students/reputation we have
        var (faculties, dorms, practices) = structureManager.placementManager.GetStructureCounts();

        // Counts come back per type, and decorations are not counted, so they add nothing to these
        // rates.
        float moneyRate = 0f;
        float studentsRate = 0f;
        float reputationRate = 0f;

        // For example, two CorpE faculties and one C3 dormitory give money 4, students 5 and
        // reputation 5 per second.
        foreach (var f in faculties)
        {
            var rates = GetFacultyRates(f.Key);
            moneyRate += rates.money * f.Value;
            studentsRate += rates.students * f.Value;
            reputationRate += rates.reputation * f.Value;
        }

        foreach (var d in dorms)
        {
            var rates = GetDormitoryRates(d.Key);
            moneyRate += rates.money * d.Value;
            studentsRate += rates.students * d.Value;
            reputationRate += rates.reputation * d.Value;
        }

        foreach (var p in practices)
        {
            var rates = GetPracticeRates(p.Key);
            moneyRate += rates.money * p.Value;
            studentsRate += rates.students * p.Value;
            reputationRate += rates.reputation * p.Value;
        }

        // Rates are per second, so scaling by deltaTime keeps growth independent of frame rate; at
        // 60 frames a rate of 4 adds about 0.067 per frame.
        moneyF += moneyRate * Time.deltaTime;
        studentsF += studentsRate * Time.deltaTime;
        reputationF += reputationRate * Time.deltaTime;

        // With flooring, the display shows 100 until moneyF reaches 101, while fractions keep
        // building up in the floats.
        currentMoney = Mathf.FloorToInt(moneyF);
        currentStudents = Mathf.FloorToInt(studentsF);
        currentReputation = Mathf.FloorToInt(reputationF);

        uiController.UpdateStats(currentMoney, currentStudents, currentReputation);
    }

    /// <summary>
    /// Per-second yields for one building of each type; any other value falls to the default and
    /// yields nothing.
    /// </summary>
    private (float money, float students, float reputation) GetFacultyRates(FacultyType type) {
        switch (type)
        {
            case FacultyType.CorpA:
                return (0, 0, 1);
            case FacultyType.CorpB:
                return (1, 0, 1);
            case FacultyType.CorpD:
                return (2, 0, 0);
            case FacultyType.CorpE:
                return (2, 0, 2);
            case FacultyType.CorpMed:
                return (3, 1, 0);
            default:
                return (0, 0, 0);
        }
    }

    private (float money, float students, float reputation) GetDormitoryRates(DormitoryType type)
    {
        switch (type)
        {
            case DormitoryType.C1:
                return (0, 3, 0);
            case DormitoryType.C2:
                return (0, 2, 0);
            case DormitoryType.C3:
                return (0, 5, 1);
            case DormitoryType.C4:
                return (0, 3, 2);
            default:
                return (0, 0, 0);
        }
    }

    /// <summary>
    /// Spital's 0.25 students per second shows why rates and totals are floats.
    /// </summary>
    private (float money, float students, float reputation) GetPracticeRates(PracticeType type)
    {
        switch (type)
        {
            case PracticeType.Assist:
                return (3, 0, 0);
            case PracticeType.CasaCultura:
                return (0, 1, 3);
            case PracticeType.Liceu:
                return (0, 0.5f, 2);
            case PracticeType.Spital:
                return (1, 0.25f, 3);
            default:
                return (0, 0, 0);
        }
    }
}
