/*
 * Describes to EF Core the whole database model of CTTReqIFDbContext, first each entity's columns,
 * keys, unique and plain indexes and table name, then in a second pass the relationships between
 * entities. Entities are named by string, so the model is read from this code alone and not from
 * the entity classes. EF Core migrations compare this model with the one the context builds now to
 * work out the schema changes of the next migration, so it must describe the database as it stands
 * after the latest migration. Association and mapping rows hang off the import, HALM and ReqIF
 * tables, and most links cascade on delete.
 */
using System;
using ReqIFExchange.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage;
using ReqIFExchange.Database.Models;

namespace ReqIFExchange.Database.Migrations
{
    /// <summary>
    /// Binds this snapshot to CTTReqIFDbContext, so migration commands for that context find it.
    /// </summary>
    [DbContext(typeof(CTTReqIFDbContext))]
    internal class CTTReqIFDbContextModelSnapshot : ModelSnapshot
    {
        /// <summary>
        /// The order of the two passes matters: every foreign key property named in a relationship
        /// below must already be declared in the first pass.
        /// </summary>
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Records the EF Core version that wrote this model; it does not change the schema.
            modelBuilder
                .HasAnnotation("ProductVersion", "2.1.14-servicing-32113");

            // Links one ReqIF data item to one HALM data row within one import; the unique index
            // over all three keys lets the same ReqIF/HALM pair appear once per import, so pair
            // (A, 7) may exist under import 1 and import 2 but not twice under import 1.
            modelBuilder.Entity("ReqIFExchange.Database.Models.Association.CTTDataAssociationModel", b =>
                {
                    // A uint key filled by the database on insert; the same pattern is used for
                    // every uint Id below.
                    b.Property<uint>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<uint>("HALMDataId");

                    b.Property<uint>("ImportModelId");

                    b.Property<string>("ReqIFDataId")
                        .IsRequired();

                    b.HasKey("Id");

                    // HALMDataId and ImportModelId get their own indexes for foreign key lookups,
                    // while ReqIFDataId is served by being the first column of the composite
                    // unique index.
                    b.HasIndex("HALMDataId");

                    b.HasIndex("ImportModelId");

                    b.HasIndex("ReqIFDataId", "HALMDataId", "ImportModelId")
                        .IsUnique();

                    b.ToTable("CTTDataAssociationModel");
                });

            // Same shape as the data association, but pairs a ReqIF spec hierarchy entry with a
            // HALM document node, unique per import.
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

            // Two unique indexes keep each data association's field values one-to-one: within one
            // DataAssociationId, a FieldTypeId may occur once and a ReqIFAttrDefTypeId may occur
            // once.
            modelBuilder.Entity("ReqIFExchange.Database.Models.Association.CTTFieldValueAssociationModel", b =>
                {
                    b.Property<uint>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<uint>("DataAssociationId");

                    b.Property<uint>("FieldTypeId");

                    b.Property<bool>("IsSimplified");

                    // OriginalValue is the only optional column here; IsSimplified is a plain flag
                    // stored with it.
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

            // Each import row requires a project, a ReqIF document and a mapping, and each of
            // these three keys is indexed for lookups by that parent.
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

            // RecordID is unique only within a HALM type: RecordID 5 may exist under type 1 and
            // under type 2, but only once under type 1.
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

            // A document node is identified by its document and node id together, and that pair
            // may be stored once.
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

            // A menu item label must be unique within its HALM type, but the same label may repeat
            // across types.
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

            // The project key is a string with no other columns; it is referenced by HALMProjectId
            // in Imports, HALMTypes and ImportMappingModels.
            modelBuilder.Entity("ReqIFExchange.Database.Models.HALM.CTTHALMProjectModel", b =>
                {
                    b.Property<string>("Id")
                        .ValueGeneratedOnAdd();

                    b.HasKey("Id");

                    b.ToTable("HALMProjects");
                });

            // HALMProjectId is not marked required here, so a type may have no project; the unique
            // index still keeps EntityDbType and SubTypeId unique within a project.
            modelBuilder.Entity("ReqIFExchange.Database.Models.HALM.CTTHALMTypeModel", b =>
                {
                    b.Property<uint>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("EntityDbType");

                    b.Property<string>("HALMProjectId");

                    b.Property<uint>("SubTypeId");

                    b.HasKey("Id");

                    b.HasIndex("HALMProjectId", "EntityDbType", "SubTypeId")
                        .IsUnique();

                    b.ToTable("HALMTypes");
                });

            // An enum mapping ties a HALM menu item to a ReqIF type within one type mapping, and
            // that triple may occur once.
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

            // Description and Filename are optional; HALMProjectId is required and indexed to list
            // mappings per project.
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

            // Within one import mapping, each HALM type and ReqIF type pair may be mapped once.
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

            // The key is a string; the extra index leads with ReqIFTypeId, so it serves queries
            // that select data rows by type.
            modelBuilder.Entity("ReqIFExchange.Database.Models.ReqIF.CTTReqIFDataModel", b =>
                {
                    b.Property<string>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("ReqIFTypeId")
                        .IsRequired();

                    b.HasKey("Id");

                    b.HasIndex("ReqIFTypeId", "Id")
                        .IsUnique();

                    b.ToTable("ReqIFData");
                });

            // Besides its string key, a document holds one optional string column, ReqIFData.
            modelBuilder.Entity("ReqIFExchange.Database.Models.ReqIF.CTTReqIFDocumentModel", b =>
                {
                    b.Property<string>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("ReqIFData");

                    b.HasKey("Id");

                    b.ToTable("ReqIFDocuments");
                });

            // A ReqIF type row carries only its string key and is referenced by ReqIFData, field
            // value associations, enum mappings and type mappings.
            modelBuilder.Entity("ReqIFExchange.Database.Models.ReqIF.CTTReqIFTypeModel", b =>
                {
                    b.Property<string>("Id")
                        .ValueGeneratedOnAdd();

                    b.HasKey("Id");

                    b.ToTable("ReqIFTypes");
                });

            // Relationships begin here. WithMany() without a name leaves the parent with no
            // collection navigation, while WithMany("DataAssociations") gives the import a
            // collection of its associations.
            modelBuilder.Entity("ReqIFExchange.Database.Models.Association.CTTDataAssociationModel", b =>
                {
                    b.HasOne("ReqIFExchange.Database.Models.HALM.CTTHALMDataModel", "HALMData")
                        .WithMany()
                        .HasForeignKey("HALMDataId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // Deleting an import deletes its data associations, and through the
                    // relationship at the field value association also their field value rows.
                    b.HasOne("ReqIFExchange.Database.Models.CTTReqIFImportModel", "ImportModel")
                        .WithMany("DataAssociations")
                        .HasForeignKey("ImportModelId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("ReqIFExchange.Database.Models.ReqIF.CTTReqIFDataModel", "ReqIFData")
                        .WithMany()
                        .HasForeignKey("ReqIFDataId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // The SpecHierarchy navigation points at CTTReqIFDataModel, so SpecHierarchyId holds a
            // ReqIFData key.
            modelBuilder.Entity("ReqIFExchange.Database.Models.Association.CTTDocumentNodeAssociation", b =>
                {
                    b.HasOne("ReqIFExchange.Database.Models.HALM.CTTHALMDocumentNodeModel", "HALMDocumentNode")
                        .WithMany()
                        .HasForeignKey("HALMDocumentNodeId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // Deleting an import also removes its document node associations.
                    b.HasOne("ReqIFExchange.Database.Models.CTTReqIFImportModel", "ImportModel")
                        .WithMany("DocumentNodeAssociations")
                        .HasForeignKey("ImportModelId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("ReqIFExchange.Database.Models.ReqIF.CTTReqIFDataModel", "SpecHierarchy")
                        .WithMany()
                        .HasForeignKey("SpecHierarchyId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Field values hang off their data association through the FieldValueAssociations
            // collection and are removed with it.
            modelBuilder.Entity("ReqIFExchange.Database.Models.Association.CTTFieldValueAssociationModel", b =>
                {
                    b.HasOne("ReqIFExchange.Database.Models.Association.CTTDataAssociationModel", "DataAssociation")
                        .WithMany("FieldValueAssociations")
                        .HasForeignKey("DataAssociationId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // FieldType points at a HALM type and ReqIFAttrDefType at a ReqIF type;
                    // deleting either removes the field value rows that use it.
                    b.HasOne("ReqIFExchange.Database.Models.HALM.CTTHALMTypeModel", "FieldType")
                        .WithMany()
                        .HasForeignKey("FieldTypeId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("ReqIFExchange.Database.Models.ReqIF.CTTReqIFTypeModel", "ReqIFAttrDefType")
                        .WithMany()
                        .HasForeignKey("ReqIFAttrDefTypeId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // An import depends on its project, mapping and document; deleting any of them removes
            // the import and, by cascade, its data and document node associations.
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

            // Deleting a HALM type removes its HALM data rows and, from there, the data
            // associations and document nodes that point to them.
            modelBuilder.Entity("ReqIFExchange.Database.Models.HALM.CTTHALMDataModel", b =>
                {
                    b.HasOne("ReqIFExchange.Database.Models.HALM.CTTHALMTypeModel", "HALMType")
                        .WithMany()
                        .HasForeignKey("HALMTypeId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Document is a HALM data row, and its DocumentNodes collection lists the nodes that
            // belong to it; the nodes go when the document row goes.
            modelBuilder.Entity("ReqIFExchange.Database.Models.HALM.CTTHALMDocumentNodeModel", b =>
                {
                    b.HasOne("ReqIFExchange.Database.Models.HALM.CTTHALMDataModel", "Document")
                        .WithMany("DocumentNodes")
                        .HasForeignKey("DocumentId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Menu items are reached from their type through MenuItems and are removed with it.
            modelBuilder.Entity("ReqIFExchange.Database.Models.HALM.CTTHALMMenuItemModel", b =>
                {
                    b.HasOne("ReqIFExchange.Database.Models.HALM.CTTHALMTypeModel", "HALMType")
                        .WithMany("MenuItems")
                        .HasForeignKey("HALMTypeId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // No delete behavior is set and the key is optional, so EF Core's default for an
            // optional relationship applies instead of a cascade.
            modelBuilder.Entity("ReqIFExchange.Database.Models.HALM.CTTHALMTypeModel", b =>
                {
                    b.HasOne("ReqIFExchange.Database.Models.HALM.CTTHALMProjectModel", "HALMProject")
                        .WithMany("HALMTypes")
                        .HasForeignKey("HALMProjectId");
                });

            // An enum mapping is removed when its menu item, its ReqIF type or its parent type
            // mapping is removed; the type mapping lists it in EnumToMenuItemMapping.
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

                    b.HasOne("ReqIFExchange.Database.Models.Mapping.CTTTypeMappingModel", "TypeMapping")
                        .WithMany("EnumToMenuItemMapping")
                        .HasForeignKey("TypeMappingId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Deleting a project removes its import mappings and, by cascade, the imports and type
            // mappings that use them.
            modelBuilder.Entity("ReqIFExchange.Database.Models.Mapping.CTTImportMappingModel", b =>
                {
                    b.HasOne("ReqIFExchange.Database.Models.HALM.CTTHALMProjectModel", "HALMProject")
                        .WithMany("ImportMappings")
                        .HasForeignKey("HALMProjectId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // A type mapping belongs to one import mapping through the TypeMapping collection, and
            // it also goes when its HALM type or ReqIF type is deleted.
            modelBuilder.Entity("ReqIFExchange.Database.Models.Mapping.CTTTypeMappingModel", b =>
                {
                    b.HasOne("ReqIFExchange.Database.Models.HALM.CTTHALMTypeModel", "HALMType")
                        .WithMany()
                        .HasForeignKey("HALMTypeId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("ReqIFExchange.Database.Models.Mapping.CTTImportMappingModel", "ImportMapping")
                        .WithMany("TypeMapping")
                        .HasForeignKey("ImportMappingId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("ReqIFExchange.Database.Models.ReqIF.CTTReqIFTypeModel", "ReqIFType")
                        .WithMany()
                        .HasForeignKey("ReqIFTypeId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Deleting a ReqIF type removes its data rows, which in turn removes the data and
            // document node associations that reference those rows.
            modelBuilder.Entity("ReqIFExchange.Database.Models.ReqIF.CTTReqIFDataModel", b =>
                {
                    b.HasOne("ReqIFExchange.Database.Models.ReqIF.CTTReqIFTypeModel", "ReqIFType")
                        .WithMany()
                        .HasForeignKey("ReqIFTypeId")
                        .OnDelete(DeleteBehavior.Cascade);
                });
#pragma warning restore 612, 618
        }
    }
}
