/*
 * Singleton view for dialogue: it types out lines, shows option buttons and turns a click into the
 * selected index. Dialogue and OptionSelected each create a fresh TaskCompletionSource that
 * callers await, and option containers complete the selection through SetOption. Registered
 * IUpdatableUI elements are ticked from Update, and ClearOptions unregisters the option containers
 * once a choice is made.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UIElements;

public class DialogueUI : MonoBehaviour
{
    private readonly List<IUpdatableUI> updatableUIList = new();

    public static DialogueUI instance { get; private set; }

    /// <summary>
    /// Each character waits textSpeed*10 milliseconds, so larger values type more slowly.
    /// </summary>
    public int textSpeed = 10;

    [SerializeField] private VisualTreeAsset optionTemplate;
    [SerializeField] private UIDocument uiDocument;

    [SerializeField] public AnimatedUIData optionTemplateData;

    // UI elements
    private Label name_label;
    private Label dialogue_label;
    private ScrollView option_holder;

    private int option_count = 0;

    private List<OptionContainer> current_options = new List<OptionContainer>();


    TaskCompletionSource<bool> dialogue_finished;
    TaskCompletionSource<int> option_selected;

    private void Awake()
    {
       
        // Runs when the component wakes; a second instance destroys its own object.
        if (instance != null && this != instance)
        {
            Destroy(gameObject);

        }
        else
        {
            instance = this;

            Debug.Log("dialogue ui singleton initialized\n");


        }


    }


    

    private void OnEnable()
    {
        var root = uiDocument.rootVisualElement;
        dialogue_label = root.Q<Label>("DialogueLabel");
        name_label = root.Q<Label>("NameLabel");
        // Elements are looked up by these names in the UIDocument's tree; the whole UI starts
        // hidden.
        option_holder = root.Q<ScrollView>("OptionHolder");

        visible = false;

    }


    public void Register(IUpdatableUI _element) { updatableUIList.Add(_element); }

    public void ClearUI() { dialogue_label.text = ""; }
    public void SetName(string _name) { name_label.text = _name; }

    private void Update()
    {
        // Iterates a copy, so an UpdateUI call may register or remove elements without breaking
        // the loop.
        foreach (var _element in updatableUIList.ToArray()) {  _element.UpdateUI(); }

    }


    // move this to its own component later
    public async Task Dialogue(string _dialogue_text)
    {
        dialogue_finished = new TaskCompletionSource<bool>();
        dialogue_label.text = "";
        // Runs to Length inclusive so the last pass shows the full text: "hi" shows "", "h", then
        // "hi", with a delay after each.
        for (int i = 0; i <= _dialogue_text.Length; i++)
        {
            dialogue_label.text = _dialogue_text.Substring(0, i);
            await Task.Delay(textSpeed * 10); // replace with lerp speed eventualy
        }
        dialogue_finished.SetResult(true);
    }

    public async Task<int> OptionSelected()
    {
        // A new source is created on each call; SetOption uses TrySetResult, so any click after
        // the first is ignored.
        option_selected = new TaskCompletionSource<int>();
        int selection = await option_selected.Task;
        ClearOptions();
        return selection;
    }

    public void SetOption(int _index) { option_selected.TrySetResult(_index); }
    /// <summary>
    /// Valid only after Dialogue has run once, since that is where the source is created.
    /// </summary>
    public Task DialogueFinished() { return dialogue_finished.Task; }


    // move this to a control that just deals with showing the buttons
    public void ShowDialogueOptions(List<string> _options)
    {
        foreach (var option in _options) { AddOption(option); }

        option_holder.visible = true;
    }

    private void AddOption(string _option_text)
    {

        var option_instance = optionTemplate.CloneTree();

        // Copying the counter gives each click closure its own index, matching the option's
        // position in the list passed to ShowDialogueOptions.
        int current_index = option_count;
        OptionContainer container = new OptionContainer(option_instance, optionTemplateData, _option_text, () => { SetOption(current_index); });
        current_options.Add(container);

        option_holder.Add(option_instance);
        option_count += 1;
    }

    private void ClearOptions()
    {
        option_count = 0;
        foreach (var _option in current_options) { updatableUIList.Remove(_option); }
        current_options.Clear();
        option_holder.Clear();
        option_holder.visible = false;
    }



    public bool visible {
        get => uiDocument.rootVisualElement.visible;
        set => uiDocument.rootVisualElement.visible = value;
    }

}
