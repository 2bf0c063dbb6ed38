/*
 * Enumerates three alternative behaviours for scripts lacking a return keyword.
 */
namespace Script.Tools {
    public enum OptionOnNoReturnKeywordFoundInScriptAction
    {
        ReturnAutomaticallyLastEvaluatedExpression,
        ReturnNull,
        ThrowSyntaxException
    }
}
