/*
 * Connects a UI Toolkit document to game code. Awake takes the document's root, and the first
 * OnEnable looks up named buttons, containers and labels under it. Each placement button's click
 * is forwarded to a public Action that other code subscribes to. Three category buttons toggle one
 * shared box that shows a single container at a time. UpdateStats writes money, students and
 * reputation into the labels.
 */
using SYMENIA;
using UnityEngine;
using UnityEngine.UIElements;

public class UIController : MonoBehaviour
{
    /// <summary>
    /// Raised once per click of the matching button. The null-conditional Invoke means a click with
    /// no subscriber does nothing.
    /// </summary>
    public System.Action OnCorpAPlacement;
    public System.Action OnCorpBPlacement;
    public System.Action OnCorpDPlacement;
    public System.Action OnCorpEPlacement;
    public System.Action OnCorpMedPlacement;
    public System.Action OnAssistPlacement;
    public System.Action OnCasaCulturaPlacement;
    public System.Action OnLiceuPlacement;
    public System.Action OnSpitalPlacement;
    public System.Action OnRoadPlacement;
    public System.Action OnDelete;
    public System.Action OnLanternPlacement;
    public System.Action OnSakuraPlacement;
    public System.Action OnSCMPlacement;
    public System.Action OnZENTEZALogoPlacement;
    public System.Action OnC1Placement;
    public System.Action OnC2Placement;
    public System.Action OnC3Placement;
    public System.Action OnC4Placement;


    /// <summary>
    /// Each is overwritten in OnEnable by the element with the same name found under the root.
    /// </summary>
    public Button but_CorpA;
    public Button but_CorpB;
    public Button but_CorpD;
    public Button but_CorpE;
    public Button but_CorpMed;
    public Button but_Assist;
    public Button but_CasaCultura;
    public Button but_Liceu;
    public Button but_Spital;
    public Button but_Road;
    public Button but_Delete;
    public Button but_Lantern;
    public Button but_Sakura;
    public Button but_SCM;
    public Button but_ZENTEZALogo;
    public Button but_C1;
    public Button but_C2;
    public Button but_C3;
    public Button but_C4;

    //  category boxes
    private Button btnFaculties;
    /// <summary>
    /// Buttons that pick which container the category box shows, plus the one that closes it.
    /// </summary>
    private Button btnDormitories;
    private Button btnDecorations;
    private Button btnCloseCategoryBox;

    // UI Elements
    private VisualElement ui;
    private VisualElement categoryBox;
    private VisualElement facultiesContainer;
    private VisualElement dormitoriesContainer;
    private VisualElement decorationsContainer;

    // Stats Labels
    private Label moneyLabel;
    private Label studentsLabel;
    private Label reputationLabel;

    // Current selected category
    private string currentCategory = null;

    /// <summary>
    /// This must be assigned. Without it the root stays null, and OnEnable returns without wiring
    /// anything.
    /// </summary>
    [SerializeField]
    private UIDocument uiDocument;

    /// <summary>
    /// Awake runs before OnEnable on the same object, so the root is captured before the buttons
    /// are queried.
    /// </summary>
    private void Awake()
    {
        if (uiDocument != null)
        {
            ui = uiDocument.rootVisualElement;
        }
        else
        {
            // Only logs the problem; nothing is thrown, and the UI simply stays unwired.
            Debug.Log("Error on uiDocument");
        }
    }

    private void OnEnable()
    {

        // Without a root element nothing below can be queried, so no buttons are wired and later
        // hide or show calls would hit null containers. The buttons are wired on the first enable
        // only, as a later one would add every click handler again.
        if (ui == null || btnFaculties != null)
        {
            return;
        }

        // Query buttons for categories
        btnFaculties = ui.Q<Button>("btnFaculties");
        // Q returns the first descendant with this name, or null if none exists. A name missing
        // from the document makes the following += throw, which stops the rest of OnEnable.
        btnDormitories = ui.Q<Button>("btnDormitories");
        btnDecorations = ui.Q<Button>("btnDecorations");
        btnCloseCategoryBox = ui.Q<Button>("btnCloseCategoryBox");

        // Register click events for category buttons
        btnFaculties.clicked += () => ToggleCategory("faculties");
        // These string keys must match the cases in ShowCategoryBox; any other key opens an empty
        // box.
        btnDormitories.clicked += () => ToggleCategory("dormitories");
        btnDecorations.clicked += () => ToggleCategory("decorations");
        btnCloseCategoryBox.clicked += () => HideCategoryBox();

        // Query the category box and containers
        categoryBox = ui.Q<VisualElement>("categoryBox");
        // These must be queried before the HideCategoryBox call below, which writes to every
        // container.
        facultiesContainer = ui.Q<VisualElement>("facultiesContainer");
        dormitoriesContainer = ui.Q<VisualElement>("dormitoriesContainer");
        decorationsContainer = ui.Q<VisualElement>("decorationsContainer");

        but_CorpA = ui.Q<Button>("but_CorpA");
        but_CorpA.clicked += () => OnCorpAPlacement?.Invoke();

        but_CorpB = ui.Q<Button>("but_CorpB");
        but_CorpB.clicked += () => OnCorpBPlacement?.Invoke();

        but_CorpD = ui.Q<Button>("but_CorpD");
        but_CorpD.clicked += () => OnCorpDPlacement?.Invoke();

        but_CorpE = ui.Q<Button>("but_CorpE");
        but_CorpE.clicked += () => OnCorpEPlacement?.Invoke();

        but_CorpMed = ui.Q<Button>("but_CorpMed");
        but_CorpMed.clicked += () => OnCorpMedPlacement?.Invoke();

        but_Road = ui.Q<Button>("but_Road");
        but_Road.clicked += () => OnRoadPlacement?.Invoke();

        but_Delete = ui.Q<Button>("but_Delete");
        but_Delete.clicked += () => OnDelete?.Invoke();

        but_C1 = ui.Q<Button>("but_C1");
        but_C1.clicked += () => OnC1Placement?.Invoke();

        but_C2 = ui.Q<Button>("but_C2");
        but_C2.clicked += () => OnC2Placement?.Invoke();

        but_C3 = ui.Q<Button>("but_C3");
        but_C3.clicked += () => OnC3Placement?.Invoke();

        but_C4 = ui.Q<Button>("but_C4");
        but_C4.clicked += () => OnC4Placement?.Invoke();

        but_Lantern = ui.Q<Button>("but_Lantern"); // Add reference in UI Builder with name "but_Lantern"
        but_Lantern.clicked += () => OnLanternPlacement?.Invoke();

        but_Sakura = ui.Q<Button>("but_Sakura"); 
        but_Sakura.clicked += () => OnSakuraPlacement?.Invoke();

        but_SCM = ui.Q<Button>("but_SCM"); 
        but_SCM.clicked += () => OnSCMPlacement?.Invoke();

        but_Assist = ui.Q<Button>("but_Assist");
        but_Assist.clicked += () => OnAssistPlacement?.Invoke();

        but_CasaCultura = ui.Q<Button>("but_CasaCultura");
        but_CasaCultura.clicked += () => OnCasaCulturaPlacement?.Invoke();

        but_Liceu = ui.Q<Button>("but_Liceu");
        but_Liceu.clicked += () => OnLiceuPlacement?.Invoke();

        but_Spital = ui.Q<Button>("but_Spital");
        but_Spital.clicked += () => OnSpitalPlacement?.Invoke();

        but_ZENTEZALogo = ui.Q<Button>("but_ZENTEZALogo"); 
        but_ZENTEZALogo.clicked += () => OnZENTEZALogoPlacement?.Invoke();

        // The UI starts with the box hidden and no category selected.
        HideCategoryBox();

        // Query stat labels
        moneyLabel = ui.Q<Label>("moneyLabel");
        // Before these labels are found, UpdateStats skips them instead of failing.
        studentsLabel = ui.Q<Label>("studentsLabel");
        reputationLabel = ui.Q<Label>("reputationLabel");

    }

    // Toggle category visibility
    private void ToggleCategory(string category)
    {
        // If the same category is clicked, hide it
        if (currentCategory == category)
        {
            // A second click on the category that is already open closes the box. Example:
            // faculties opens faculties; dormitories switches to dormitories; dormitories again
            // hides the box. The current selection lives in currentCategory, which is null while
            // the box is hidden.
            HideCategoryBox();
            currentCategory = null;
        }
        else
        {
            // A different category replaces the one shown, and the box stays open.
            ShowCategoryBox(category);
            currentCategory = category;
        }
    }

    // Show the category box and corresponding container
    private void ShowCategoryBox(string category)
    {
        // Every container is hidden first and then one is shown, so at most one is visible at a
        // time.
        categoryBox.style.display = DisplayStyle.Flex;

        // Hide all containers by default
        facultiesContainer.style.display = DisplayStyle.None;
        dormitoriesContainer.style.display = DisplayStyle.None;
        decorationsContainer.style.display = DisplayStyle.None;

        // Show the selected category container
        switch (category)
        {
            case "faculties":
                facultiesContainer.style.display = DisplayStyle.Flex;
                break;
            case "dormitories":
                dormitoriesContainer.style.display = DisplayStyle.Flex;
                break;
            case "decorations":
                decorationsContainer.style.display = DisplayStyle.Flex;
                break;
        }
    }

    // Hide the category box and containers
    private void HideCategoryBox()
    {
        // Clearing currentCategory here means that after the close button, the next click on any
        // category reopens the box instead of being read as a second click.
        categoryBox.style.display = DisplayStyle.None;

        // Hide all containers
        facultiesContainer.style.display = DisplayStyle.None;
        dormitoriesContainer.style.display = DisplayStyle.None;
        decorationsContainer.style.display = DisplayStyle.None;
        currentCategory = null;
        
    }

    // The UpdateStats method will simply update the fields provided to it.
    public void UpdateStats(int money, int students, int reputation)
    {
        // Each label is written only if it was found. For example, UpdateStats(1500, 40, 7) shows
        // "Money: 1500", "Students: 40" and "Reputation: 7".
        if (moneyLabel != null)
        {
            moneyLabel.text = $"Money: {money}";
        }
        if (studentsLabel != null)
        {
            studentsLabel.text = $"Students: {students}";
        }
        if (reputationLabel != null)
        {
            reputationLabel.text = $"Reputation: {reputation}";
        }
    }
}
