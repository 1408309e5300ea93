/*
 * The main level's tutorial as the scene held it: TutorialManager with its state machine, its states chained
 * by nextState, each with its notes, OK buttons and targets, and the skip button and question.
 */
using UnityEngine;

public static class TutorialSetup
{
    public static TutorialManager Build(Transform _ui, GlobeCamera _camera)
    {
        TutorialManager _tutorial = SceneSetup.Make<TutorialManager>("Tutorial", _ui);
        SceneSetup.Button(SceneSetup.Field(_tutorial, "skipButton", null, false), _tutorial, "SkipTutorial").gameObject.name = "skipTut";
        GameObject _question = SceneSetup.Field(_tutorial, "skipQuestion", null, false);
        SceneSetup.Button(_question.transform, "tutYes", _tutorial, "SkipYes");
        SceneSetup.Button(_question.transform, "tutNo", _tutorial, "SkipNo");
        return _tutorial;
    }
}
