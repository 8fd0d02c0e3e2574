/*
 * Creates and removes the SQLite schema that links HALM projects, types, records and document
 * nodes with ReqIF documents, types and data, through import mappings and per-import association
 * rows. Up builds fifteen tables. It builds each principal before any table whose foreign key
 * points at it, and then adds the foreign-key and uniqueness indexes. Down drops the same fifteen
 * tables in reverse dependency order. BuildTargetModel restates these tables as EF entity
 * configuration and has to agree with Up on names, keys, indexes and delete rules. All foreign
 * keys cascade except one, so deleting a mapping, import, type or ReqIF type also deletes the rows
 * that depend on it, while the single Restrict key, from HALMTypes, makes the database refuse to
 * delete a project that still has types.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace ReqIFExchange.Database.Migrations
{
    /// <summary>
    /// The DbContext attribute binds this migration to CTTReqIFDbContext. EF sorts migrations by
    /// the Migration attribute's id string and records that id in its history table once Up has
    /// run.
    /// </summary>
    [DbContext(typeof(CTTReqIFDbContext))]
    [Migration("20210224190212_InitialCreate")]
    public class InitialCreate : Migration
    {
        /// <summary>
        /// Tables are created in dependency order. The three tables without foreign keys come
        /// first, and each later table references only tables already built above it, so moving a
        /// CreateTable call ahead of its principal would make the foreign key point at a table that
        /// does not exist yet. Indexes are added only after every table exists.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // HALMProjects has only a string key. No default or autoincrement is declared for it,
            // so every insert has to carry its own Id value.
            migrationBuilder.CreateTable(
                name: "HALMProjects",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_HALMProjects", x => x.Id);
                });

            // Beside its string key, this table has a single nullable string column named
            // ReqIFData. Every Imports row must reference one of these rows, and deleting a
            // document deletes those imports.
            migrationBuilder.CreateTable(
                name: "ReqIFDocuments",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false),
                    ReqIFData = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ReqIFDocuments", x => x.Id);
                });

            // ReqIFTypes holds only a string key, yet ReqIFData, TypeMappingModels,
            // CTTEnumMappingModel and CTTFieldValueAssociationModel all cascade from it. Deleting
            // one type row can therefore remove rows several tables away.
            migrationBuilder.CreateTable(
                name: "ReqIFTypes",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ReqIFTypes", x => x.Id);
                });

            // Id uses SQLite AUTOINCREMENT, so ids of deleted rows are not handed out again.
            // HALMProjectId is the only nullable foreign-key column in the schema, which means a
            // type can exist without a project.
            migrationBuilder.CreateTable(
                name: "HALMTypes",
                columns: table => new
                {
                    Id = table.Column<uint>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    HALMProjectId = table.Column<string>(nullable: true),
                    EntityDbType = table.Column<int>(nullable: false),
                    SubTypeId = table.Column<uint>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_HALMTypes", x => x.Id);
                    // This key uses Restrict, not Cascade. The database rejects deleting a
                    // HALMProjects row while any type still references it, so those types must
                    // first be deleted or have their HALMProjectId set to null. A project without
                    // types is instead deleted along with its mappings and imports.
                    table.ForeignKey(
                        name: "FK_HALMTypes_HALMProjects_HALMProjectId",
                        column: x => x.HALMProjectId,
                        principalTable: "HALMProjects",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Restrict);
                });

            // Filename and Description may be null. IsHiddenForImport, LastUsed and HALMProjectId
            // are required and have no default, so every insert must supply them.
            migrationBuilder.CreateTable(
                name: "ImportMappingModels",
                columns: table => new
                {
                    Id = table.Column<uint>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Filename = table.Column<string>(nullable: true),
                    Description = table.Column<string>(nullable: true),
                    IsHiddenForImport = table.Column<bool>(nullable: false),
                    LastUsed = table.Column<DateTimeOffset>(nullable: false),
                    HALMProjectId = table.Column<string>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ImportMappingModels", x => x.Id);
                    // Deleting a project removes its import mappings. That delete cascades again
                    // into the TypeMappingModels and Imports rows that reference those mappings.
                    table.ForeignKey(
                        name: "FK_ImportMappingModels_HALMProjects_HALMProjectId",
                        column: x => x.HALMProjectId,
                        principalTable: "HALMProjects",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // ReqIFData is keyed by string, and every row must name its ReqIFTypes row. It is the
            // target of the data associations and also, through SpecHierarchyId, of the document
            // node associations.
            migrationBuilder.CreateTable(
                name: "ReqIFData",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false),
                    ReqIFTypeId = table.Column<string>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ReqIFData", x => x.Id);
                    // Deleting a ReqIF type deletes its data rows, and with them every data
                    // association and document node association that references those rows.
                    table.ForeignKey(
                        name: "FK_ReqIFData_ReqIFTypes_ReqIFTypeId",
                        column: x => x.ReqIFTypeId,
                        principalTable: "ReqIFTypes",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Each row ties a RecordID to a HALMTypes row. Other tables reference the row's own
            // autoincrement Id, never the RecordID.
            migrationBuilder.CreateTable(
                name: "HALMData",
                columns: table => new
                {
                    Id = table.Column<uint>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    RecordID = table.Column<uint>(nullable: false),
                    HALMTypeId = table.Column<uint>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_HALMData", x => x.Id);
                    // Deleting a HALM type deletes its data rows, and from those the document
                    // nodes and data associations built on them.
                    table.ForeignKey(
                        name: "FK_HALMData_HALMTypes_HALMTypeId",
                        column: x => x.HALMTypeId,
                        principalTable: "HALMTypes",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // MenuItemLabel is required. The unique index further down makes each label unique
            // within its type.
            migrationBuilder.CreateTable(
                name: "HALMMenuItems",
                columns: table => new
                {
                    Id = table.Column<uint>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    MenuItemLabel = table.Column<string>(nullable: false),
                    HALMTypeId = table.Column<uint>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_HALMMenuItems", x => x.Id);
                    table.ForeignKey(
                        name: "FK_HALMMenuItems_HALMTypes_HALMTypeId",
                        column: x => x.HALMTypeId,
                        principalTable: "HALMTypes",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Each import must name one project, one import mapping and one ReqIF document. A
            // project reaches Imports both directly and through ImportMappingModels, and both
            // paths cascade.
            migrationBuilder.CreateTable(
                name: "Imports",
                columns: table => new
                {
                    Id = table.Column<uint>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ImportDate = table.Column<DateTimeOffset>(nullable: false),
                    ImportMappingId = table.Column<uint>(nullable: false),
                    ReqIFDocumentId = table.Column<string>(nullable: false),
                    HALMProjectId = table.Column<string>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Imports", x => x.Id);
                    // Deleting the project deletes the import, and that delete continues into the
                    // CTTDataAssociationModel and CTTDocumentNodeAssociation rows that point at
                    // the import.
                    table.ForeignKey(
                        name: "FK_Imports_HALMProjects_HALMProjectId",
                        column: x => x.HALMProjectId,
                        principalTable: "HALMProjects",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting an import mapping deletes every import that used it, even though
                    // those imports also hold their own project and document references.
                    table.ForeignKey(
                        name: "FK_Imports_ImportMappingModels_ImportMappingId",
                        column: x => x.ImportMappingId,
                        principalTable: "ImportMappingModels",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting a stored ReqIF document deletes the imports built from it.
                    table.ForeignKey(
                        name: "FK_Imports_ReqIFDocuments_ReqIFDocumentId",
                        column: x => x.ReqIFDocumentId,
                        principalTable: "ReqIFDocuments",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Each row pairs one ReqIF type with one HALM type inside one import mapping. The two
            // boolean flags are non-null and have no database default.
            migrationBuilder.CreateTable(
                name: "TypeMappingModels",
                columns: table => new
                {
                    Id = table.Column<uint>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ImportMappingId = table.Column<uint>(nullable: false),
                    ReqIFTypeId = table.Column<string>(nullable: false),
                    HALMTypeId = table.Column<uint>(nullable: false),
                    IsEnumFieldMapping = table.Column<bool>(nullable: false),
                    IsEnumFieldAutoMapped = table.Column<bool>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TypeMappingModels", x => x.Id);
                    // Deleting the HALM type removes the type mapping, and from there the
                    // CTTEnumMappingModel rows that reference it.
                    table.ForeignKey(
                        name: "FK_TypeMappingModels_HALMTypes_HALMTypeId",
                        column: x => x.HALMTypeId,
                        principalTable: "HALMTypes",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting an import mapping removes all of its type mappings.
                    table.ForeignKey(
                        name: "FK_TypeMappingModels_ImportMappingModels_ImportMappingId",
                        column: x => x.ImportMappingId,
                        principalTable: "ImportMappingModels",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_TypeMappingModels_ReqIFTypes_ReqIFTypeId",
                        column: x => x.ReqIFTypeId,
                        principalTable: "ReqIFTypes",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // DocumentId references HALMData, so the document a node belongs to is a HALM data
            // row. NodeId has no foreign key and is stored as a plain number.
            migrationBuilder.CreateTable(
                name: "HALMDocNodes",
                columns: table => new
                {
                    Id = table.Column<uint>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    DocumentId = table.Column<uint>(nullable: false),
                    NodeId = table.Column<uint>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_HALMDocNodes", x => x.Id);
                    table.ForeignKey(
                        name: "FK_HALMDocNodes_HALMData_DocumentId",
                        column: x => x.DocumentId,
                        principalTable: "HALMData",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Each row records that, within one import, one ReqIFData row was paired with one
            // HALMData row. All three references are required, and each one cascades.
            migrationBuilder.CreateTable(
                name: "CTTDataAssociationModel",
                columns: table => new
                {
                    Id = table.Column<uint>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ReqIFDataId = table.Column<string>(nullable: false),
                    HALMDataId = table.Column<uint>(nullable: false),
                    ImportModelId = table.Column<uint>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_CTTDataAssociationModel", x => x.Id);
                    table.ForeignKey(
                        name: "FK_CTTDataAssociationModel_HALMData_HALMDataId",
                        column: x => x.HALMDataId,
                        principalTable: "HALMData",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting an import deletes its data associations, and those deletes carry on
                    // into CTTFieldValueAssociationModel.
                    table.ForeignKey(
                        name: "FK_CTTDataAssociationModel_Imports_ImportModelId",
                        column: x => x.ImportModelId,
                        principalTable: "Imports",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_CTTDataAssociationModel_ReqIFData_ReqIFDataId",
                        column: x => x.ReqIFDataId,
                        principalTable: "ReqIFData",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Under one type mapping, each row ties a ReqIF type to a HALM menu item. All three
            // references are required and cascade.
            migrationBuilder.CreateTable(
                name: "CTTEnumMappingModel",
                columns: table => new
                {
                    Id = table.Column<uint>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    TypeMappingId = table.Column<uint>(nullable: false),
                    ReqIFTypeId = table.Column<string>(nullable: false),
                    HALMMenuItemId = table.Column<uint>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_CTTEnumMappingModel", x => x.Id);
                    table.ForeignKey(
                        name: "FK_CTTEnumMappingModel_HALMMenuItems_HALMMenuItemId",
                        column: x => x.HALMMenuItemId,
                        principalTable: "HALMMenuItems",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_CTTEnumMappingModel_ReqIFTypes_ReqIFTypeId",
                        column: x => x.ReqIFTypeId,
                        principalTable: "ReqIFTypes",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting a type mapping removes its enum mappings. Deleting the menu item or
                    // the ReqIF type removes them as well.
                    table.ForeignKey(
                        name: "FK_CTTEnumMappingModel_TypeMappingModels_TypeMappingId",
                        column: x => x.TypeMappingId,
                        principalTable: "TypeMappingModels",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // SpecHierarchyId is a foreign key into ReqIFData, the same table the data
            // associations use. Within one import, it pairs that row with a HALM document node.
            migrationBuilder.CreateTable(
                name: "CTTDocumentNodeAssociation",
                columns: table => new
                {
                    Id = table.Column<uint>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    SpecHierarchyId = table.Column<string>(nullable: false),
                    HALMDocumentNodeId = table.Column<uint>(nullable: false),
                    ImportModelId = table.Column<uint>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_CTTDocumentNodeAssociation", x => x.Id);
                    table.ForeignKey(
                        name: "FK_CTTDocumentNodeAssociation_HALMDocNodes_HALMDocumentNodeId",
                        column: x => x.HALMDocumentNodeId,
                        principalTable: "HALMDocNodes",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_CTTDocumentNodeAssociation_Imports_ImportModelId",
                        column: x => x.ImportModelId,
                        principalTable: "Imports",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_CTTDocumentNodeAssociation_ReqIFData_SpecHierarchyId",
                        column: x => x.SpecHierarchyId,
                        principalTable: "ReqIFData",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Each row belongs to one data association and records a FieldTypeId, pointing at
            // HALMTypes, against a ReqIFAttrDefTypeId, pointing at ReqIFTypes. It also carries a
            // required IsSimplified flag and a nullable OriginalValue string.
            migrationBuilder.CreateTable(
                name: "CTTFieldValueAssociationModel",
                columns: table => new
                {
                    Id = table.Column<uint>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    DataAssociationId = table.Column<uint>(nullable: false),
                    FieldTypeId = table.Column<uint>(nullable: false),
                    ReqIFAttrDefTypeId = table.Column<string>(nullable: false),
                    IsSimplified = table.Column<bool>(nullable: false),
                    OriginalValue = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_CTTFieldValueAssociationModel", x => x.Id);
                    table.ForeignKey(
                        name: "FK_CTTFieldValueAssociationModel_CTTDataAssociationModel_DataAssociationId",
                        column: x => x.DataAssociationId,
                        principalTable: "CTTDataAssociationModel",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // FieldTypeId references HALMTypes, so deleting a HALM type reaches these rows
                    // both directly and through HALMData and CTTDataAssociationModel.
                    table.ForeignKey(
                        name: "FK_CTTFieldValueAssociationModel_HALMTypes_FieldTypeId",
                        column: x => x.FieldTypeId,
                        principalTable: "HALMTypes",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_CTTFieldValueAssociationModel_ReqIFTypes_ReqIFAttrDefTypeId",
                        column: x => x.ReqIFAttrDefTypeId,
                        principalTable: "ReqIFTypes",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Each foreign-key column gets its own index here unless it is the leading column of a
            // composite index. HALMDataId and ImportModelId get plain indexes, while ReqIFDataId
            // is covered by the unique index below.
            migrationBuilder.CreateIndex(
                name: "IX_CTTDataAssociationModel_HALMDataId",
                table: "CTTDataAssociationModel",
                column: "HALMDataId");

            migrationBuilder.CreateIndex(
                name: "IX_CTTDataAssociationModel_ImportModelId",
                table: "CTTDataAssociationModel",
                column: "ImportModelId");

            // The same ReqIF data row cannot be paired twice with the same HALM data row in one
            // import. If ("R1", 5, 2) exists, a second ("R1", 5, 2) fails, while ("R1", 6, 2) and
            // ("R1", 5, 3) are accepted.
            migrationBuilder.CreateIndex(
                name: "IX_CTTDataAssociationModel_ReqIFDataId_HALMDataId_ImportModelId",
                table: "CTTDataAssociationModel",
                columns: new[] { "ReqIFDataId", "HALMDataId", "ImportModelId" },
                unique: true);

            // HALMDocumentNodeId and ImportModelId get plain indexes because neither one leads the
            // composite index below.
            migrationBuilder.CreateIndex(
                name: "IX_CTTDocumentNodeAssociation_HALMDocumentNodeId",
                table: "CTTDocumentNodeAssociation",
                column: "HALMDocumentNodeId");

            migrationBuilder.CreateIndex(
                name: "IX_CTTDocumentNodeAssociation_ImportModelId",
                table: "CTTDocumentNodeAssociation",
                column: "ImportModelId");

            // A given ReqIFData row and document node can be associated only once per import. The
            // same pair may appear again under another import.
            migrationBuilder.CreateIndex(
                name: "IX_CTTDocumentNodeAssociation_SpecHierarchyId_HALMDocumentNodeId_ImportModelId",
                table: "CTTDocumentNodeAssociation",
                columns: new[] { "SpecHierarchyId", "HALMDocumentNodeId", "ImportModelId" },
                unique: true);

            // Only HALMMenuItemId is covered by the composite unique index, so ReqIFTypeId and
            // TypeMappingId each get their own index.
            migrationBuilder.CreateIndex(
                name: "IX_CTTEnumMappingModel_ReqIFTypeId",
                table: "CTTEnumMappingModel",
                column: "ReqIFTypeId");

            migrationBuilder.CreateIndex(
                name: "IX_CTTEnumMappingModel_TypeMappingId",
                table: "CTTEnumMappingModel",
                column: "TypeMappingId");

            // Within one type mapping, a given ReqIF type can be tied to a given menu item only
            // once. Tying that ReqIF type to a different menu item is still allowed.
            migrationBuilder.CreateIndex(
                name: "IX_CTTEnumMappingModel_HALMMenuItemId_ReqIFTypeId_TypeMappingId",
                table: "CTTEnumMappingModel",
                columns: new[] { "HALMMenuItemId", "ReqIFTypeId", "TypeMappingId" },
                unique: true);

            // FieldTypeId and ReqIFAttrDefTypeId get plain indexes. DataAssociationId needs none,
            // because it leads both unique indexes below.
            migrationBuilder.CreateIndex(
                name: "IX_CTTFieldValueAssociationModel_FieldTypeId",
                table: "CTTFieldValueAssociationModel",
                column: "FieldTypeId");

            migrationBuilder.CreateIndex(
                name: "IX_CTTFieldValueAssociationModel_ReqIFAttrDefTypeId",
                table: "CTTFieldValueAssociationModel",
                column: "ReqIFAttrDefTypeId");

            // Within one data association, each HALM field type appears at most once. With (7, 3,
            // "A") stored, inserting (7, 3, "B") fails on this index.
            migrationBuilder.CreateIndex(
                name: "IX_CTTFieldValueAssociationModel_DataAssociationId_FieldTypeId",
                table: "CTTFieldValueAssociationModel",
                columns: new[] { "DataAssociationId", "FieldTypeId" },
                unique: true);

            // Together with the previous index, this makes pairs one-to-one within a data
            // association. With (7, 3, "A") stored, (7, 4, "A") fails here because "A" is already
            // used in association 7.
            migrationBuilder.CreateIndex(
                name: "IX_CTTFieldValueAssociationModel_DataAssociationId_ReqIFAttrDefTypeId",
                table: "CTTFieldValueAssociationModel",
                columns: new[] { "DataAssociationId", "ReqIFAttrDefTypeId" },
                unique: true);

            // A record id may repeat across types but only once per type: (3, 100) and (4, 100)
            // can coexist, while a second (3, 100) cannot. Because HALMTypeId leads this index, it
            // also covers the foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_HALMData_HALMTypeId_RecordID",
                table: "HALMData",
                columns: new[] { "HALMTypeId", "RecordID" },
                unique: true);

            // A node id can appear only once per document. DocumentId leads the index, so it also
            // serves the foreign key to HALMData.
            migrationBuilder.CreateIndex(
                name: "IX_HALMDocNodes_DocumentId_NodeId",
                table: "HALMDocNodes",
                columns: new[] { "DocumentId", "NodeId" },
                unique: true);

            // The unique index below starts with MenuItemLabel, so lookups and cascades by
            // HALMTypeId need this separate index.
            migrationBuilder.CreateIndex(
                name: "IX_HALMMenuItems_HALMTypeId",
                table: "HALMMenuItems",
                column: "HALMTypeId");

            // Labels are unique per type. Two types can each have a menu item labelled the same,
            // but one type cannot have two items with that label.
            migrationBuilder.CreateIndex(
                name: "IX_HALMMenuItems_MenuItemLabel_HALMTypeId",
                table: "HALMMenuItems",
                columns: new[] { "MenuItemLabel", "HALMTypeId" },
                unique: true);

            // Each project can have only one type per EntityDbType and SubTypeId pair. SQLite
            // treats NULLs as distinct in unique indexes, so rows with a null HALMProjectId never
            // conflict with each other through this index.
            migrationBuilder.CreateIndex(
                name: "IX_HALMTypes_HALMProjectId_EntityDbType_SubTypeId",
                table: "HALMTypes",
                columns: new[] { "HALMProjectId", "EntityDbType", "SubTypeId" },
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_ImportMappingModels_HALMProjectId",
                table: "ImportMappingModels",
                column: "HALMProjectId");

            // No composite index covers any of the three foreign keys on Imports, so each one gets
            // a plain index.
            migrationBuilder.CreateIndex(
                name: "IX_Imports_HALMProjectId",
                table: "Imports",
                column: "HALMProjectId");

            migrationBuilder.CreateIndex(
                name: "IX_Imports_ImportMappingId",
                table: "Imports",
                column: "ImportMappingId");

            migrationBuilder.CreateIndex(
                name: "IX_Imports_ReqIFDocumentId",
                table: "Imports",
                column: "ReqIFDocumentId");

            // Id alone is already unique as the primary key. This index leads with ReqIFTypeId,
            // which is why no separate index exists for that foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_ReqIFData_ReqIFTypeId_Id",
                table: "ReqIFData",
                columns: new[] { "ReqIFTypeId", "Id" },
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_TypeMappingModels_ImportMappingId",
                table: "TypeMappingModels",
                column: "ImportMappingId");

            migrationBuilder.CreateIndex(
                name: "IX_TypeMappingModels_ReqIFTypeId",
                table: "TypeMappingModels",
                column: "ReqIFTypeId");

            // Within one import mapping, a given HALM type and ReqIF type can be paired only once.
            // ImportMappingId and ReqIFTypeId get the plain indexes above because only HALMTypeId
            // leads this one.
            migrationBuilder.CreateIndex(
                name: "IX_TypeMappingModels_HALMTypeId_ReqIFTypeId_ImportMappingId",
                table: "TypeMappingModels",
                columns: new[] { "HALMTypeId", "ReqIFTypeId", "ImportMappingId" },
                unique: true);
        }

        /// <summary>
        /// Down drops every table Up created, dependents before principals, so no table is dropped
        /// while another table's foreign key still points at it. Each table's indexes go with it,
        /// and all stored rows are lost.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The first three tables dropped are ones that no foreign key references.
            migrationBuilder.DropTable(
                name: "CTTDocumentNodeAssociation");

            migrationBuilder.DropTable(
                name: "CTTEnumMappingModel");

            migrationBuilder.DropTable(
                name: "CTTFieldValueAssociationModel");

            // HALMDocNodes can go now that CTTDocumentNodeAssociation, which referenced it, is
            // gone.
            migrationBuilder.DropTable(
                name: "HALMDocNodes");

            migrationBuilder.DropTable(
                name: "HALMMenuItems");

            migrationBuilder.DropTable(
                name: "TypeMappingModels");

            // CTTDataAssociationModel is dropped only after CTTFieldValueAssociationModel, which
            // references it.
            migrationBuilder.DropTable(
                name: "CTTDataAssociationModel");

            // HALMData waits for HALMDocNodes and CTTDataAssociationModel, since both referenced
            // it.
            migrationBuilder.DropTable(
                name: "HALMData");

            migrationBuilder.DropTable(
                name: "Imports");

            migrationBuilder.DropTable(
                name: "ReqIFData");

            // HALMTypes follows all four tables that referenced it: HALMData, HALMMenuItems,
            // TypeMappingModels and CTTFieldValueAssociationModel.
            migrationBuilder.DropTable(
                name: "HALMTypes");

            migrationBuilder.DropTable(
                name: "ImportMappingModels");

            migrationBuilder.DropTable(
                name: "ReqIFDocuments");

            migrationBuilder.DropTable(
                name: "ReqIFTypes");

            // HALMProjects is dropped last because HALMTypes, ImportMappingModels and Imports all
            // referenced it.
            migrationBuilder.DropTable(
                name: "HALMProjects");
        }

        /// <summary>
        /// This method gives the EF model this migration leaves behind, which EF exposes through
        /// the migration's TargetModel. Entities are named by type name and mapped to tables with
        /// ToTable, and several names differ, such as CTTReqIFImportModel stored as Imports.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Stores the EF Core product version string as a model annotation.
            modelBuilder
                .HasAnnotation("ProductVersion", "2.1.14-servicing-32113");

            // Property types and IsRequired mirror the column types and nullability in Up.
            // Value-type properties are non-null, and string properties are nullable unless they
            // call IsRequired.
            modelBuilder.Entity("ReqIFExchange.Database.Models.Association.CTTDataAssociationModel", b =>
                {
                    // ValueGeneratedOnAdd on a uint key matches the Sqlite:Autoincrement
                    // annotation in Up, so the database assigns Id when a row is inserted.
                    b.Property<uint>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<uint>("HALMDataId");

                    b.Property<uint>("ImportModelId");

                    b.Property<string>("ReqIFDataId")
                        .IsRequired();

                    b.HasKey("Id");

                    b.HasIndex("HALMDataId");

                    b.HasIndex("ImportModelId");

                    // This is the same unique index as in Up. Its leading ReqIFDataId is the
                    // reason no separate index is declared for that column.
                    b.HasIndex("ReqIFDataId", "HALMDataId", "ImportModelId")
                        .IsUnique();

                    b.ToTable("CTTDataAssociationModel");
                });

            modelBuilder.Entity("ReqIFExchange.Database.Models.Association.CTTDocumentNodeAssociation", b =>
                {
                    b.Property<uint>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<uint>("HALMDocumentNodeId");

                    b.Property<uint>("ImportModelId");

                    b.Property<string>("SpecHierarchyId")
                        .IsRequired();

                    b.HasKey("Id");

                    b.HasIndex("HALMDocumentNodeId");

                    b.HasIndex("ImportModelId");

                    b.HasIndex("SpecHierarchyId", "HALMDocumentNodeId", "ImportModelId")
                        .IsUnique();

                    b.ToTable("CTTDocumentNodeAssociation");
                });

            // Both unique indexes below start with DataAssociationId and match the one-to-one
            // pairing rule enforced in Up.
            modelBuilder.Entity("ReqIFExchange.Database.Models.Association.CTTFieldValueAssociationModel", b =>
                {
                    b.Property<uint>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<uint>("DataAssociationId");

                    b.Property<uint>("FieldTypeId");

                    b.Property<bool>("IsSimplified");

                    b.Property<string>("OriginalValue");

                    b.Property<string>("ReqIFAttrDefTypeId")
                        .IsRequired();

                    b.HasKey("Id");

                    b.HasIndex("FieldTypeId");

                    b.HasIndex("ReqIFAttrDefTypeId");

                    b.HasIndex("DataAssociationId", "FieldTypeId")
                        .IsUnique();

                    b.HasIndex("DataAssociationId", "ReqIFAttrDefTypeId")
                        .IsUnique();

                    b.ToTable("CTTFieldValueAssociationModel");
                });

            // This entity maps to the Imports table. Its three required foreign-key properties
            // have plain indexes, matching Up.
            modelBuilder.Entity("ReqIFExchange.Database.Models.CTTReqIFImportModel", b =>
                {
                    b.Property<uint>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("HALMProjectId")
                        .IsRequired();

                    b.Property<DateTimeOffset>("ImportDate");

                    b.Property<uint>("ImportMappingId");

                    b.Property<string>("ReqIFDocumentId")
                        .IsRequired();

                    b.HasKey("Id");

                    b.HasIndex("HALMProjectId");

                    b.HasIndex("ImportMappingId");

                    b.HasIndex("ReqIFDocumentId");

                    b.ToTable("Imports");
                });

            // The unique HALMTypeId and RecordID index matches Up and also serves the foreign key
            // to HALMTypes.
            modelBuilder.Entity("ReqIFExchange.Database.Models.HALM.CTTHALMDataModel", b =>
                {
                    b.Property<uint>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<uint>("HALMTypeId");

                    b.Property<uint>("RecordID");

                    b.HasKey("Id");

                    b.HasIndex("HALMTypeId", "RecordID")
                        .IsUnique();

                    b.ToTable("HALMData");
                });

            modelBuilder.Entity("ReqIFExchange.Database.Models.HALM.CTTHALMDocumentNodeModel", b =>
                {
                    b.Property<uint>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<uint>("DocumentId");

                    b.Property<uint>("NodeId");

                    b.HasKey("Id");

                    b.HasIndex("DocumentId", "NodeId")
                        .IsUnique();

                    b.ToTable("HALMDocNodes");
                });

            modelBuilder.Entity("ReqIFExchange.Database.Models.HALM.CTTHALMMenuItemModel", b =>
                {
                    b.Property<uint>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<uint>("HALMTypeId");

                    b.Property<string>("MenuItemLabel")
                        .IsRequired();

                    b.HasKey("Id");

                    b.HasIndex("HALMTypeId");

                    b.HasIndex("MenuItemLabel", "HALMTypeId")
                        .IsUnique();

                    b.ToTable("HALMMenuItems");
                });

            modelBuilder.Entity("ReqIFExchange.Database.Models.HALM.CTTHALMProjectModel", b =>
                {
                    // The string Id is marked ValueGeneratedOnAdd, yet Up gives this column no
                    // default. Any such value therefore has to be assigned on the client side, not
                    // by SQLite.
                    b.Property<string>("Id")
                        .ValueGeneratedOnAdd();

                    b.HasKey("Id");

                    b.ToTable("HALMProjects");
                });

            modelBuilder.Entity("ReqIFExchange.Database.Models.HALM.CTTHALMTypeModel", b =>
                {
                    b.Property<uint>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("EntityDbType");

                    // HALMProjectId is a string without IsRequired. That makes the relationship
                    // configured near the end optional, which matches the nullable column in Up.
                    b.Property<string>("HALMProjectId");

                    b.Property<uint>("SubTypeId");

                    b.HasKey("Id");

                    // The unique project, EntityDbType and SubTypeId index matches Up. Its leading
                    // column covers the foreign key to HALMProjects.
                    b.HasIndex("HALMProjectId", "EntityDbType", "SubTypeId")
                        .IsUnique();

                    b.ToTable("HALMTypes");
                });

            modelBuilder.Entity("ReqIFExchange.Database.Models.Mapping.CTTEnumMappingModel", b =>
                {
                    b.Property<uint>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<uint>("HALMMenuItemId");

                    b.Property<string>("ReqIFTypeId")
                        .IsRequired();

                    b.Property<uint>("TypeMappingId");

                    b.HasKey("Id");

                    b.HasIndex("ReqIFTypeId");

                    b.HasIndex("TypeMappingId");

                    b.HasIndex("HALMMenuItemId", "ReqIFTypeId", "TypeMappingId")
                        .IsUnique();

                    b.ToTable("CTTEnumMappingModel");
                });

            modelBuilder.Entity("ReqIFExchange.Database.Models.Mapping.CTTImportMappingModel", b =>
                {
                    b.Property<uint>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Description");

                    b.Property<string>("Filename");

                    b.Property<string>("HALMProjectId")
                        .IsRequired();

                    b.Property<bool>("IsHiddenForImport");

                    b.Property<DateTimeOffset>("LastUsed");

                    b.HasKey("Id");

                    b.HasIndex("HALMProjectId");

                    b.ToTable("ImportMappingModels");
                });

            modelBuilder.Entity("ReqIFExchange.Database.Models.Mapping.CTTTypeMappingModel", b =>
                {
                    b.Property<uint>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<uint>("HALMTypeId");

                    b.Property<uint>("ImportMappingId");

                    b.Property<bool>("IsEnumFieldAutoMapped");

                    b.Property<bool>("IsEnumFieldMapping");

                    b.Property<string>("ReqIFTypeId")
                        .IsRequired();

                    b.HasKey("Id");

                    b.HasIndex("ImportMappingId");

                    b.HasIndex("ReqIFTypeId");

                    b.HasIndex("HALMTypeId", "ReqIFTypeId", "ImportMappingId")
                        .IsUnique();

                    b.ToTable("TypeMappingModels");
                });

            modelBuilder.Entity("ReqIFExchange.Database.Models.ReqIF.CTTReqIFDataModel", b =>
                {
                    b.Property<string>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("ReqIFTypeId")
                        .IsRequired();

                    b.HasKey("Id");

                    // As in Up, the unique index leads with ReqIFTypeId and so covers the foreign
                    // key, while Id is already the primary key.
                    b.HasIndex("ReqIFTypeId", "Id")
                        .IsUnique();

                    b.ToTable("ReqIFData");
                });

            modelBuilder.Entity("ReqIFExchange.Database.Models.ReqIF.CTTReqIFDocumentModel", b =>
                {
                    b.Property<string>("Id")
                        .ValueGeneratedOnAdd();

                    // ReqIFData here is a nullable string property of the document entity. It is
                    // separate from the ReqIFData table, which maps CTTReqIFDataModel.
                    b.Property<string>("ReqIFData");

                    b.HasKey("Id");

                    b.ToTable("ReqIFDocuments");
                });

            modelBuilder.Entity("ReqIFExchange.Database.Models.ReqIF.CTTReqIFTypeModel", b =>
                {
                    b.Property<string>("Id")
                        .ValueGeneratedOnAdd();

                    b.HasKey("Id");

                    b.ToTable("ReqIFTypes");
                });

            // A second Entity call for a type adds to the configuration it received above, and
            // from here on only relationships are set. HasOne's second argument names the
            // navigation on the dependent, and WithMany's argument, when given, names the
            // collection on the principal.
            modelBuilder.Entity("ReqIFExchange.Database.Models.Association.CTTDataAssociationModel", b =>
                {
                    b.HasOne("ReqIFExchange.Database.Models.HALM.CTTHALMDataModel", "HALMData")
                        .WithMany()
                        .HasForeignKey("HALMDataId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // An import exposes these rows as its DataAssociations collection. HALMData
                    // and ReqIFData get no inverse collection, because their WithMany calls name
                    // none.
                    b.HasOne("ReqIFExchange.Database.Models.CTTReqIFImportModel", "ImportModel")
                        .WithMany("DataAssociations")
                        .HasForeignKey("ImportModelId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("ReqIFExchange.Database.Models.ReqIF.CTTReqIFDataModel", "ReqIFData")
                        .WithMany()
                        .HasForeignKey("ReqIFDataId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("ReqIFExchange.Database.Models.Association.CTTDocumentNodeAssociation", b =>
                {
                    b.HasOne("ReqIFExchange.Database.Models.HALM.CTTHALMDocumentNodeModel", "HALMDocumentNode")
                        .WithMany()
                        .HasForeignKey("HALMDocumentNodeId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // An import also exposes its node links as DocumentNodeAssociations. Each
                    // SpecHierarchy navigation leads to a ReqIFData row.
                    b.HasOne("ReqIFExchange.Database.Models.CTTReqIFImportModel", "ImportModel")
                        .WithMany("DocumentNodeAssociations")
                        .HasForeignKey("ImportModelId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("ReqIFExchange.Database.Models.ReqIF.CTTReqIFDataModel", "SpecHierarchy")
                        .WithMany()
                        .HasForeignKey("SpecHierarchyId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("ReqIFExchange.Database.Models.Association.CTTFieldValueAssociationModel", b =>
                {
                    // A data association exposes its field rows as FieldValueAssociations, and
                    // deleting the association cascades to them.
                    b.HasOne("ReqIFExchange.Database.Models.Association.CTTDataAssociationModel", "DataAssociation")
                        .WithMany("FieldValueAssociations")
                        .HasForeignKey("DataAssociationId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("ReqIFExchange.Database.Models.HALM.CTTHALMTypeModel", "FieldType")
                        .WithMany()
                        .HasForeignKey("FieldTypeId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("ReqIFExchange.Database.Models.ReqIF.CTTReqIFTypeModel", "ReqIFAttrDefType")
                        .WithMany()
                        .HasForeignKey("ReqIFAttrDefTypeId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // None of the three principals of an import gets an inverse collection. Each
            // relationship cascades, as the foreign keys in Up do.
            modelBuilder.Entity("ReqIFExchange.Database.Models.CTTReqIFImportModel", b =>
                {
                    b.HasOne("ReqIFExchange.Database.Models.HALM.CTTHALMProjectModel", "HALMProject")
                        .WithMany()
                        .HasForeignKey("HALMProjectId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("ReqIFExchange.Database.Models.Mapping.CTTImportMappingModel", "ImportMapping")
                        .WithMany()
                        .HasForeignKey("ImportMappingId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("ReqIFExchange.Database.Models.ReqIF.CTTReqIFDocumentModel", "ReqIFDocument")
                        .WithMany()
                        .HasForeignKey("ReqIFDocumentId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("ReqIFExchange.Database.Models.HALM.CTTHALMDataModel", b =>
                {
                    b.HasOne("ReqIFExchange.Database.Models.HALM.CTTHALMTypeModel", "HALMType")
                        .WithMany()
                        .HasForeignKey("HALMTypeId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("ReqIFExchange.Database.Models.HALM.CTTHALMDocumentNodeModel", b =>
                {
                    // A HALM data row exposes its nodes as DocumentNodes through the Document
                    // navigation on each node.
                    b.HasOne("ReqIFExchange.Database.Models.HALM.CTTHALMDataModel", "Document")
                        .WithMany("DocumentNodes")
                        .HasForeignKey("DocumentId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("ReqIFExchange.Database.Models.HALM.CTTHALMMenuItemModel", b =>
                {
                    // A HALM type exposes its menu items as MenuItems, and deleting the type
                    // cascades to them.
                    b.HasOne("ReqIFExchange.Database.Models.HALM.CTTHALMTypeModel", "HALMType")
                        .WithMany("MenuItems")
                        .HasForeignKey("HALMTypeId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("ReqIFExchange.Database.Models.HALM.CTTHALMTypeModel", b =>
                {
                    // No OnDelete is given and the key is optional. EF's default for an optional
                    // relationship sets the key of tracked dependent types to null when their
                    // project is deleted, while the database keeps the Restrict rule created in
                    // Up.
                    b.HasOne("ReqIFExchange.Database.Models.HALM.CTTHALMProjectModel", "HALMProject")
                        .WithMany("HALMTypes")
                        .HasForeignKey("HALMProjectId");
                });

            modelBuilder.Entity("ReqIFExchange.Database.Models.Mapping.CTTEnumMappingModel", b =>
                {
                    b.HasOne("ReqIFExchange.Database.Models.HALM.CTTHALMMenuItemModel", "HALMMenuItem")
                        .WithMany()
                        .HasForeignKey("HALMMenuItemId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("ReqIFExchange.Database.Models.ReqIF.CTTReqIFTypeModel", "ReqIFType")
                        .WithMany()
                        .HasForeignKey("ReqIFTypeId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // A type mapping exposes its enum mappings as EnumToMenuItemMapping. Deleting
                    // the type mapping cascades to them.
                    b.HasOne("ReqIFExchange.Database.Models.Mapping.CTTTypeMappingModel", "TypeMapping")
                        .WithMany("EnumToMenuItemMapping")
                        .HasForeignKey("TypeMappingId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("ReqIFExchange.Database.Models.Mapping.CTTImportMappingModel", b =>
                {
                    // A project exposes its import mappings as ImportMappings and, through the
                    // relationship configured earlier, its types as HALMTypes.
                    b.HasOne("ReqIFExchange.Database.Models.HALM.CTTHALMProjectModel", "HALMProject")
                        .WithMany("ImportMappings")
                        .HasForeignKey("HALMProjectId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("ReqIFExchange.Database.Models.Mapping.CTTTypeMappingModel", b =>
                {
                    b.HasOne("ReqIFExchange.Database.Models.HALM.CTTHALMTypeModel", "HALMType")
                        .WithMany()
                        .HasForeignKey("HALMTypeId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // An import mapping exposes its type mappings as the TypeMapping collection.
                    b.HasOne("ReqIFExchange.Database.Models.Mapping.CTTImportMappingModel", "ImportMapping")
                        .WithMany("TypeMapping")
                        .HasForeignKey("ImportMappingId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("ReqIFExchange.Database.Models.ReqIF.CTTReqIFTypeModel", "ReqIFType")
                        .WithMany()
                        .HasForeignKey("ReqIFTypeId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("ReqIFExchange.Database.Models.ReqIF.CTTReqIFDataModel", b =>
                {
                    // Each ReqIF data row must reference a ReqIF type, and deleting that type
                    // cascades to the row, matching the foreign key in Up.
                    b.HasOne("ReqIFExchange.Database.Models.ReqIF.CTTReqIFTypeModel", "ReqIFType")
                        .WithMany()
                        .HasForeignKey("ReqIFTypeId")
                        .OnDelete(DeleteBehavior.Cascade);
                });
        }
    }
}
