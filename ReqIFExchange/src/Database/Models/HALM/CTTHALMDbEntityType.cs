/*
 * Numbered entity kinds for types, field definitions and records of documents, requirements and
 * links, plus document nodes; 0 marks an invalid type.
 */
namespace ReqIFExchange.Database.Models.HALM
{
    public enum CTTHALMDbEntityType
    {
        InvalidType = 0,
        DocumentType = 1,
        RequirementType = 2,
        LinkDefinition = 3,
        DocumentField = 4,
        RequirementField = 5,
        LinkField = 6,
        Requirement = 7,
        Document = 8,
        Link = 9,
        DocumentNode = 10,
    }
}
