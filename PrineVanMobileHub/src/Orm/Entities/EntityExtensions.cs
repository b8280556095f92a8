/*
 * Gives each of nine entity types a Clone extension that returns null for a null source and
 * otherwise builds a new instance of the same type, copying a fixed list of properties by plain
 * assignment. The copy is shallow: a reference-typed property value is shared by source and clone,
 * not duplicated. Only the properties named in each initializer carry over, and any other property
 * on the clone keeps its default value. No method reads or changes shared state, so the clones can
 * be made in any order.
 */
using System;

namespace PrineVan.Mobile.Hub.Orm.Entities
{
  public static class EntityExtensions
  {
    public static AgencyEntity Clone( this AgencyEntity entity )
    {
      // Each Clone starts with this guard, so calling it on a null reference gives null back
      // instead of throwing.
      if ( entity == null ) { return null; }

      return new AgencyEntity()
      {
        Active = entity.Active,
        Agency = entity.Agency,
        AgencyId = entity.AgencyId,
        Archived = entity.Archived,
        Code = entity.Code
      };
    }

    /// <summary>
    /// Both Id and ChecklistId are copied, along with the RootChecklistId and RootQuestionId links,
    /// so a clone points at the same root checklist and root question as its source.
    /// </summary>
    public static ChecklistEntity Clone( this ChecklistEntity entity )
    {
      if ( entity == null ) { return null; }

      return new ChecklistEntity()
      {
        Active = entity.Active,
        ApplicableLocationIds = entity.ApplicableLocationIds,
        Archived = entity.Archived,
        ChecklistCode = entity.ChecklistCode,
        ChecklistId = entity.ChecklistId,
        ChecklistType = entity.ChecklistType,
        Id = entity.Id,
        Module = entity.Module,
        Published = entity.Published,
        RootChecklistId = entity.RootChecklistId,
        RootQuestionId = entity.RootQuestionId,
        Title = entity.Title,
        WorkflowEntityName = entity.WorkflowEntityName
      };
    }

    /// <summary>
    /// The ChecklistSettings value is assigned as it stands, with no copying of its contents.
    /// </summary>
    public static ChecklistSettingsEntity Clone( this ChecklistSettingsEntity entity )
    {
      if ( entity == null ) { return null; }

      return new ChecklistSettingsEntity()
      {
        ChecklistID = entity.ChecklistID,
        ChecklistSettings = entity.ChecklistSettings,
        ID = entity.ID
      };
    }

    public static FaqEntity Clone( this FaqEntity entity )
    {
      if ( entity == null ) { return null; }

      return new FaqEntity()
      {
        Active = entity.Active,
        Answer = entity.Answer,
        Filter = entity.Filter,
        Id = entity.Id,
        Key = entity.Key,
        ListOrder = entity.ListOrder,
        Question = entity.Question,
        Version = entity.Version
      };
    }

    public static ListItemEntity Clone( this ListItemEntity entity )
    {
      if ( entity == null ) { return null; }

      return new ListItemEntity()
      {
        ListItemId = entity.ListItemId,
        Item = entity.Item,
        Code = entity.Code,
        Description = entity.Description,
        ListTypeCode = entity.ListTypeCode,
        ListOrder = entity.ListOrder,
        Active = entity.Active,
        ParentId = entity.ParentId
      };
    }

    public static LocationEntity Clone( this LocationEntity entity )
    {
      if ( entity == null ) { return null; }

      return new LocationEntity()
      {
        Active = entity.Active,
        Archived = entity.Archived,
        Code = entity.Code,
        Level = entity.Level,
        Location = entity.Location,
        LocationId = entity.LocationId,
        ParentId = entity.ParentId
      };
    }

    /// <summary>
    /// If a property is added to one of these entities, its Clone stays silent about it until the
    /// new property is assigned here, and the clone keeps that property's default.
    /// </summary>
    public static PersonEntity Clone( this PersonEntity entity )
    {
      if ( entity == null ) { return null; }

      return new PersonEntity()
      {
        Active = entity.Active,
        Archived = entity.Archived,
        DisplayName = entity.DisplayName,
        Email = entity.Email,
        UserName = entity.UserName,
        PersonId = entity.PersonId
      };
    }

    /// <summary>
    /// Both the enum and the Int form of each question type are copied, so the clone keeps
    /// whichever values the source holds, even if they disagree.
    /// </summary>
    public static QuestionEntity Clone( this QuestionEntity entity )
    {
      if ( entity == null ) { return null; }

      return new QuestionEntity()
      {
        BulkAnswerQuestionType = entity.BulkAnswerQuestionType,
        BulkAnswerQuestionTypeInt = entity.BulkAnswerQuestionTypeInt,
        HelpText = entity.HelpText,
        ListOrder = entity.ListOrder,
        ParentQuestionId = entity.ParentQuestionId,
        QuestionId = entity.QuestionId,
        QuestionText = entity.QuestionText,
        QuestionType = entity.QuestionType,
        QuestionTypeInt = entity.QuestionTypeInt,
        Reference = entity.Reference,
        RootQuestionId = entity.RootQuestionId
      };
    }

    /// <summary>
    /// UnitType and UnitTypeId are copied separately; nothing here checks that they match.
    /// </summary>
    public static UnitEntity Clone( this UnitEntity entity )
    {
      if ( entity == null ) { return null; }

      return new UnitEntity()
      {
        Symbol = entity.Symbol,
        Unit = entity.Unit,
        UnitCode = entity.UnitCode,
        UnitType = entity.UnitType,
        UnitTypeId = entity.UnitTypeId
      };
    }
  }
}
