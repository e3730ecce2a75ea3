/*
 * Lets the player spend money to put faculties, dormitories, practice sites and decorations on the
 * grid, and runs a see-through decoration preview that follows the mouse. Each Place method looks
 * up a price and returns early if gameManager.moneyF is below it. It then checks the footprint
 * through placementManager, places the prefab, deducts the price and plays a sound, so money is
 * taken only after a successful placement. Buildings need every footprint cell in bounds and
 * empty, with at least one cell beside a road, while decorations need only free cells in bounds.
 * A preview starts in StartDecorationPreview, is moved each frame by Update, and ends in
 * CancelPreview on Escape or right after a click.
 */
using UnityEngine;

public class StructureManager : MonoBehaviour
{
    /// <summary>
    /// Each holder's prefab is the model placed for the enum value of the same name; the Place
    /// methods read only the prefab field.
    /// </summary>
    public StructurePrefabs CorpA;
    public StructurePrefabs CorpB;
    public StructurePrefabs CorpD;
    public StructurePrefabs CorpE;
    public StructurePrefabs CorpMed;
    public StructurePrefabs C1;
    public StructurePrefabs C2;
    public StructurePrefabs C3;
    public StructurePrefabs C4;
    public StructurePrefabs Lantern;
    public StructurePrefabs Sakura;
    public StructurePrefabs SCM;
    public StructurePrefabs Assist;
    public StructurePrefabs CasaCultura;
    public StructurePrefabs Liceu;
    public StructurePrefabs Spital;
    public StructurePrefabs ZENTEZA_Logo;
    /// <summary>
    /// Grid queries and placement go through placementManager; gameManager holds the balance moneyF
    /// that every Place method checks and lowers.
    /// </summary>
    public PlacementManager placementManager;
    public GameManager gameManager;

    internal void DeleteStructure(Vector3Int position)
    {
        placementManager.DeleteObjectOnTheMap(position);
    }

    /// <summary>
    /// A preview is active only while both the preview object and selectedDecorationType are set,
    /// which is what Update tests; the stored width and height are handed to PlaceDecoration on a
    /// click.
    /// </summary>
    private GameObject decorationPreviewObject;
    private GameObject selectedDecorationPrefab;
    private DecorationType? selectedDecorationType;
    private int previewWidth;
    private int previewHeight;

    /// <summary>
    /// Prices per faculty kind; a value not listed costs 0, which passes the money check unless the
    /// balance is negative.
    /// </summary>
    private float GetFacultyCost(FacultyType type)
    {
        switch (type)
        {
            case FacultyType.CorpA: return 10f;
            case FacultyType.CorpB: return 30f;
            case FacultyType.CorpD: return 30f;
            case FacultyType.CorpE: return 50f;
            case FacultyType.CorpMed: return 40f;
            default: return 0f;
        }
    }

    private float GetDecorationCost(DecorationType type)
    {
        switch (type)
        {
            case DecorationType.Lantern: return 60f;
            case DecorationType.Sakura: return 30f;
            case DecorationType.SCM: return 50f;
            case DecorationType.ZENTEZA_Logo: return 20f;
            default: return 0f;
        }
    }

    private float GetPracticeCost(PracticeType type)
    {
        switch (type)
        {
            case PracticeType.Assist: return 30f;
            case PracticeType.CasaCultura: return 40f;
            case PracticeType.Spital: return 50f;
            case PracticeType.Liceu: return 70f;
            default: return 0f;
        }
    }
    private float GetDormitoryCost(DormitoryType type)
    {
        switch (type)
        {
            case DormitoryType.C1: return 80f;  
            case DormitoryType.C2: return 60f;  
            case DormitoryType.C3: return 140f;  
            case DormitoryType.C4: return 100f;  
            default: return 0f;
        }
    }

    /// <summary>
    /// Faculties use a fixed 1 by 2 footprint with width along X and height along Z, so a faculty
    /// at (3,0,5) needs (3,0,5) and (3,0,6). The balance test is strict, so 30 money buys a CorpB
    /// costing 30 and leaves 0.
    /// </summary>
    internal void PlaceFaculty(Vector3Int position, FacultyType facType)
    {
        int width = 1;
        int height = 2;
        FacultyType? type = null;
        float cost = GetFacultyCost(facType);
        if (gameManager.moneyF < cost)
        {
            Debug.Log("Not enough money to place faculty: " + facType.ToString());
            return;
        }
        if (CheckBigStructure(position, width, height))
        {
            StructurePrefabs structPref = new StructurePrefabs();
            switch (facType)
            {
                case FacultyType.CorpA:
                    structPref.prefab = CorpA.prefab;
                    type = FacultyType.CorpA;
                    break;

                case FacultyType.CorpB:
                    structPref.prefab = CorpB.prefab;
                    type = FacultyType.CorpB;
                    break;

                case FacultyType.CorpD:
                    structPref.prefab = CorpD.prefab;
                    type = FacultyType.CorpD;
                    break;

                case FacultyType.CorpE:
                    structPref.prefab = CorpE.prefab;
                    type = FacultyType.CorpE;
                    break;
                case FacultyType.CorpMed:
                    structPref.prefab = CorpMed.prefab;
                    type = FacultyType.CorpMed;
                    break;
            }
            // type stays null if facType matches no case; it is passed by name so only the faculty
            // slot of the call is filled.
            placementManager.PlaceObjectOnTheMap(position, structPref.prefab, CellType.Faculty, width, height, facTypePassed: type);
            // Deducting only after placement leaves the balance unchanged when the footprint check
            // fails.
            gameManager.moneyF -= cost;
            SYMENIA.AudioPlayer.instance.PlayPlacementSound();
        }
    }

    /// <summary>
    /// Dormitories take a single cell but still go through CheckBigStructure, so they need a
    /// neighbouring road.
    /// </summary>
    internal void PlaceDormitory(Vector3Int position, DormitoryType dormitType)
    {
        int width = 1;
        int height = 1;
        DormitoryType? type = null;
        float cost = GetDormitoryCost(dormitType);
        if (gameManager.moneyF < cost)
        {
            Debug.Log("Not enough money to place faculty: " + dormitType.ToString());
            return;
        }
        if (CheckBigStructure(position, width, height))
        {
            StructurePrefabs structPref = new StructurePrefabs();
            switch (dormitType)
            {
                case DormitoryType.C1:
                    structPref.prefab = C1.prefab;
                    type = DormitoryType.C1;
                    break;

                case DormitoryType.C2:
                    structPref.prefab = C2.prefab;
                    type = DormitoryType.C2;
                    break;

                case DormitoryType.C3:
                    structPref.prefab = C3.prefab;
                    type = DormitoryType.C3;
                    break;

                case DormitoryType.C4:
                    structPref.prefab = C4.prefab;
                    type = DormitoryType.C4;
                    break;
            }
            placementManager.PlaceObjectOnTheMap(position, structPref.prefab, CellType.Dormitory, width, height, dormitTypePassed: type);
            gameManager.moneyF -= cost;
            SYMENIA.AudioPlayer.instance.PlayPlacementSound();
        }
    }

    /// <summary>
    /// Every cell of the width by height block starting at position must be in bounds and free, and
    /// the block passes only if at least one cell touches a road. Once a road is found RoadCheck is
    /// no longer called, but each earlier cell without a road has already logged its message, so a
    /// warning can appear even when placement succeeds.
    /// </summary>
    private bool CheckBigStructure(Vector3Int position, int width, int height)
    {
        bool foundNeighbourRoad = false;
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                Vector3Int checkPos = position + new Vector3Int(x, 0, y);
                if (!DefaultCheck(checkPos))
                    return false;

                if (!foundNeighbourRoad)
                    foundNeighbourRoad = RoadCheck(checkPos);
            }
        }
        return foundNeighbourRoad;
    }

    /// <summary>
    /// Single-cell form of the same rules: the cell must be in bounds and free, and a road must
    /// neighbour it.
    /// </summary>
    private bool CheckPositionBeforePlacement(Vector3Int position)
    {
        if (DefaultCheck(position) == false)
            return false;
        if (RoadCheck(position) == false)
            return false;
        return true;
    }

    private bool RoadCheck(Vector3Int position)
    {
        var neighbourVertices = placementManager.GetNeighboursOfTypeFor(position, CellType.Road);
        if (neighbourVertices.Count <= 0)
        {
            Debug.Log("Must be placed near a road");
            return false;
        }
        return true;
    }


    private bool DefaultCheck(Vector3Int position)
    {
        // Bounds are tested before emptiness, so the free-cell query is only made for positions
        // inside the grid.
        if (!placementManager.CheckIfPositionInBound(position))
        {
            Debug.Log("This position is out of bounds");
            return false;
        }
        if (!placementManager.CheckIfPositionIsFree(position))
        {
            Debug.Log("This position is not EMPTY");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Here the footprint comes from the caller, given height first and width second, and every
    /// cell of it is checked with the same road rule as faculties.
    /// </summary>
    internal void PlacePractice(Vector3Int position, PracticeType practiceType,int height, int width)
    {

        PracticeType? type = null;
        float cost = GetPracticeCost(practiceType);
        if (gameManager.moneyF < cost)
        {
            Debug.Log("Not enough money to place faculty: " + practiceType.ToString());
            return;
        }
        if (CheckBigStructure(position, width, height))
        {
            StructurePrefabs structPref = new StructurePrefabs();
            switch (practiceType)
            {
                case PracticeType.Assist:
                    structPref.prefab = Assist.prefab;
                    type = PracticeType.Assist;
                    break;

                case PracticeType.CasaCultura:
                    structPref.prefab = CasaCultura.prefab;
                    type = PracticeType.CasaCultura;
                    break;

                case PracticeType.Spital:
                    structPref.prefab = Spital.prefab;
                    type = PracticeType.Spital;
                    break;

                case PracticeType.Liceu:
                    structPref.prefab = Liceu.prefab;
                    type = PracticeType.Liceu;
                    break;
            }
            placementManager.PlaceObjectOnTheMap(position, structPref.prefab, CellType.Decoration, width, height, pracTypePassed: type);
            gameManager.moneyF -= cost;
            SYMENIA.AudioPlayer.instance.PlayPlacementSound();
            return;
        }
        // Reached only when the footprint check fails; a shortage of money returns earlier with
        // its own message.
        Debug.Log("Decoration not placed");
    }

    /// <summary>
    /// Decorations need no road: every cell of the width by height block starting at position is
    /// tested for bounds and emptiness before PlaceObjectOnTheMap takes them.
    /// </summary>
    internal void PlaceDecoration(Vector3Int position, DecorationType decorationType, int height, int width)
    {

        DecorationType? type = null;
        float cost = GetDecorationCost(decorationType);
        if (gameManager.moneyF < cost)
        {
            Debug.Log("Not enough money to place faculty: " + decorationType.ToString());
            return;
        }
        bool footprintFree = true;
        for (int x = 0; x < width; x++)
            for (int y = 0; y < height; y++)
                footprintFree = footprintFree && DefaultCheck(position + new Vector3Int(x, 0, y));
        if (footprintFree)
        {
            StructurePrefabs structPref = new StructurePrefabs();
            switch (decorationType)
            {
                case DecorationType.Lantern:
                    structPref.prefab = Lantern.prefab;
                    type = DecorationType.Lantern;
                    break;

                case DecorationType.Sakura:
                    structPref.prefab = Sakura.prefab;
                    type = DecorationType.Sakura;
                    break;

                case DecorationType.SCM:
                    structPref.prefab = SCM.prefab;
                    type = DecorationType.SCM;
                    break;

                case DecorationType.ZENTEZA_Logo:
                    structPref.prefab = ZENTEZA_Logo.prefab;
                    type = DecorationType.ZENTEZA_Logo;
                    break;
            }
            placementManager.PlaceObjectOnTheMap(position, structPref.prefab, CellType.Decoration, width, height, decorTypePassed: type);
            gameManager.moneyF -= cost;
            SYMENIA.AudioPlayer.instance.PlayPlacementSound();
            return;
        }
        Debug.Log("Decoration not placed");
    }

    /// <summary>
    /// Replacing a running preview also clears the game manager's input actions through
    /// CancelPreview; then a copy of prefab is spawned and made see-through, with width and height
    /// kept for the later click.
    /// </summary>
    public void StartDecorationPreview(DecorationType type, GameObject prefab, int width, int height)
    {
        CancelPreview(); // Make sure previous preview is destroyed
        selectedDecorationType = type;
        selectedDecorationPrefab = prefab;
        previewWidth = width;
        previewHeight = height;

        decorationPreviewObject = GameObject.Instantiate(prefab);
        SetPreviewMaterial(decorationPreviewObject);
    }

    /// <summary>
    /// Works with no preview active, since only the destroy is guarded. Clearing the type is what
    /// stops Update acting on later frames; width and height are left as they were until the next
    /// StartDecorationPreview overwrites them.
    /// </summary>
    public void CancelPreview()
    {
        if (decorationPreviewObject != null)
            GameObject.Destroy(decorationPreviewObject);

        decorationPreviewObject = null;
        selectedDecorationPrefab = null;
        selectedDecorationType = null;
        gameManager.ClearInputActions();
    }
    /// <summary>
    /// Reading rend.materials gives the renderer its own material copies, so switching each to the
    /// Transparent/Diffuse shader and setting alpha to 0.5 changes only this preview, not the
    /// prefab's shared materials.
    /// </summary>
    private void SetPreviewMaterial(GameObject obj)
    {
        var renderers = obj.GetComponentsInChildren<Renderer>();
        foreach (var rend in renderers)
        {
            foreach (var mat in rend.materials)
            {
                mat.shader = Shader.Find("Transparent/Diffuse");
                Color color = mat.color;
                color.a = 0.5f; // semi-transparent
                mat.color = color;
            }
        }
    }


    /// <summary>
    /// Runs every frame but does nothing unless a decoration preview is active.
    /// </summary>
    private void Update()
    {
        if (decorationPreviewObject == null || selectedDecorationType == null)
            return;

        // The preview is moved before input is read, so a click places the decoration on the cell
        // where it is drawn this frame. With no ground under the cursor it stays where it was.
        Vector3Int? mouseGridPos = GetMouseGridPosition();

        // Update preview position to follow the grid
        if (mouseGridPos.HasValue)
            decorationPreviewObject.transform.position = mouseGridPos.Value;

        // Handle cancel input (Escape key)
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CancelPreview();
            return; // Exit immediately to avoid null reference later
        }

        // Handle confirm input (e.g., left click); a click off the ground is ignored
        if (Input.GetMouseButtonDown(0) && mouseGridPos.HasValue)
        {
            // Escape is tested first, so pressing it and clicking in the same frame cancels
            // without placing. After a click the preview ends whether or not placement succeeded,
            // so a failed attempt for lack of money or a taken cell needs a new preview.
            PlaceDecoration(mouseGridPos.Value, selectedDecorationType.Value, previewHeight, previewWidth);
            CancelPreview();
        }
    }

    private Vector3Int? GetMouseGridPosition()
    {
        // Raycast from mouse position to find where the grid/terrain is
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // The ray reaches up to 100 units and hits only colliders on the Ground layer.
        if (Physics.Raycast(ray, out RaycastHit hit, 100f, LayerMask.GetMask("Ground")))
        {
            // Rounds to the nearest cell, e.g. a hit at (2.6, 0.1, 4.4) gives (3, 0, 4).
            return Vector3Int.RoundToInt(hit.point);
        }
        // No ground under the cursor: there is no cell to preview or place on.
        return null;
    }
}
