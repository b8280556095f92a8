namespace PrineVan.Platform.Configuration.Forms
{
    /// <summary>
    /// Tells consumers which specialised container interface a node represents.
    /// </summary>
    public enum ContainerType
    {
        Other = 0,
        Form = 1,
        UserInterface = 2,
        Component = 3,
        Summary = 4,
        DataPoint = 5,
        Field = 6,
        Relationship = 7,
        Action = 8,

        // The names the XML configuration and the form builder use for the same kinds.
        FormComponent = Component,
        FormSummary = Summary,
        FormDataPoint = DataPoint,
        FormField = Field,
        FormRelationship = Relationship,
        FormAction = Action,

        // The older names of the hub's built-in Default forms.
        Page = UserInterface,
        PageHead = Component,
        Section = Component,
        Header = DataPoint,
        Spinner = Field,
        Screen = Relationship
    }
}
