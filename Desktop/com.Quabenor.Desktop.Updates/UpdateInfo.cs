/*
 * Object model for the update.xml manifest, which XmlSerializer reads into UpdateInfo. An
 * UpdateInfo holds UpdateGroups, each group holds UpdateFiles, and each file holds
 * UpdateFileProperty key/value pairs. Description and Browsable attributes label the members for
 * property-browser editing. At each level DeepClone copies the scalar values and rebuilds the
 * child lists by cloning every child, so a clone shares no list with its source. Constructors
 * create empty lists, so callers can add items without null checks.
 */
namespace com.Quabenor.Desktop.Updates
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Xml.Serialization;
	using com.Quabenor.Desktop.Database.Models;

	/// <summary>
	/// Represents the update.xml file in update bundle.
	/// Defines the name, description, and update groups.
	/// </summary>
	public class UpdateInfo
	{
		[Description("Name of update.")]
		public string Name { get; set; }
		[Description("Description of update.")]
		public string Description { get; set; }
		/// <summary>
		/// Browsable(false) hides this from property browsing, but it is still serialised.
		/// </summary>
		[Browsable(false)]
		[Description("List of update groups.")]
		public List<UpdateGroup> GroupList { get; set; }

		public UpdateInfo()
		{
			this.GroupList = new List<UpdateGroup>();
		}

		/// <summary>
		/// GroupList must be non-null here, since ForEach is called on it.
		/// </summary>
		public UpdateInfo DeepClone()
		{
			UpdateInfo newInfo = new UpdateInfo();
			newInfo.Name = this.Name;
			newInfo.Description = this.Description;

			// Replaces the list made by the constructor with a fresh one before filling it.
			newInfo.GroupList = new List<UpdateGroup>();
			this.GroupList.ForEach(delegate(UpdateGroup g)
			{
				newInfo.GroupList.Add(g.DeepClone());
			});

			return newInfo;
		}
	}

    /// <summary>
    /// Defines an update group.  A group holds a collection of files that are
    /// treated as one unit.  A specific update can contain many groups.
    /// </summary>
    public class UpdateGroup
    {
        [Description("Name of update group.")]
        public string Name { get; set; }
        [Description("Description of update group.")]
        public string Description { get; set; }
        [Description("Version of update group.")]
        public string Version { get; set; }
        [Description("Set to 'True' for system updates.")]
        public bool System { get; set; }
        [Description("Set to 'True' for locked updates. A locked update cannot be removed from the pen by the user.")]
        public bool Locked { get; set; }
        [Description("Set to 'True' for private updates. A private update is not shown to the user in the UI.")]
        public bool Private { get; set; }
        [Description("Supported PenTypes for this update group.")]
        public string PenTypes { get; set; }
        [Description("Locale (Region) of this update group.")]
        public string Locale { get; set; }
        [Description("Cetgory for this update group. (System Apps, games, etc.)")]
        public string Category { get; set; }
        [Description("Folder that holds the files for this group")]
        public string Folder { get; set; }

        [Description("List of update file items.")]
        [Browsable(false)]
        public List<UpdateFile> FileList { get; set; }

        [Description("Number of files in this update group.")]
        public int NumFiles
        {
            // Reads the live list count, so it throws if FileList has been set to null.
            get { return this.FileList.Count; }
        }


        /// <summary>
        /// Defaults are the name "New Group", locale "0" and the "Files" folder, with no pen types,
        /// version or category.
        /// </summary>
        public UpdateGroup()
        {
            this.Name = "New Group";
            this.FileList = new List<UpdateFile>();
            this.Locale = "0";
            this.Folder = "Files";
        }

        /// <summary>
        /// Parses the comma-separated PenTypes string into distinct integers in the order they
        /// first appear, and XmlIgnore keeps this derived view out of the XML, which stores only
        /// PenTypes. Example: "3, 5,x,3" gives [3, 5], because int.Parse accepts the whitespace
        /// around " 5", "x" throws and is skipped, and the repeated 3 is dropped. Null or empty
        /// input yields an empty list.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public List<int> PenTypeList
        {
            get
            {
                List<int> penTypes = new List<int>();

                if (string.IsNullOrEmpty(this.PenTypes))
                {
                    return penTypes;
                }

                // Verify pen types are valid.
                string[] types = this.PenTypes.Split(',');
                foreach (string s in types)
                {
                    // The -1 default is never added, because a failed parse jumps to the catch
                    // before the Add.
                    int type = -1;
                    try
                    {
                        type = int.Parse(s);
                        if (!penTypes.Contains(type))
                        {
                            penTypes.Add(type);
                        }
                    }
                    catch
                    {
                        // Skip non-integer.
                    }

                }

                return penTypes;
            }
        }

        /// <summary>
        /// Copies every scalar field and clones each file, so editing the clone's FileList or its
        /// files leaves this group unchanged.
        /// </summary>
        public UpdateGroup DeepClone()
        {
            UpdateGroup newGroup = new UpdateGroup();

            newGroup.Name = this.Name;
            newGroup.Description = this.Description;
            newGroup.Version = this.Version;
            newGroup.System = this.System;
			newGroup.Locked = this.Locked;
			newGroup.Private = this.Private;
            newGroup.PenTypes = this.PenTypes;
            newGroup.Locale = this.Locale;
            newGroup.Category = this.Category;
            newGroup.Folder = this.Folder;

            newGroup.FileList = new List<UpdateFile>();
            this.FileList.ForEach(delegate(UpdateFile f)
            {
                newGroup.FileList.Add(f.DeepClone());
            });

            return newGroup;
        }

    }

    /// <summary>
    /// Defines an update file.
    /// </summary>
    public class UpdateFile
    {
        [Description("User Friendly name of this file.")]
        public string Name { get; set; }
        [Description("File name of this file.")]
        public string FileName { get; set; }
        [Description("GUID of this file.")]
        public string GUID { get; set; }
        [Description("Version of this file.")]
        public string Version { get; set; }
        [Description("Transfer order of this file. The transfer order determines the order in which the file will be transferred to the pen.")]
        public int TransferOrder { get; set; }
        [Description("Type of this file. (Paper Product, Pen Application, etc.)")]
        public BaseFileItemModel.FileTypes FileType { get; set; }
        [Description("Transfer action of this file. (Add, Remove)")]
        public FileItemModel.TransferActionType Action { get; set; }
        [Description("Properties that allow fro future expansion.")]
        public List<UpdateFileProperty> Properties { get; set; }

        /// <summary>
        /// Both constructors start with an empty Properties list, and XmlSerializer needs this
        /// parameterless one.
        /// </summary>
        public UpdateFile()
        {
            this.Properties = new List<UpdateFileProperty>();
        }

        public UpdateFile(string fileName)
        {
            this.FileName = fileName;
            this.Properties = new List<UpdateFileProperty>();
        }

        public UpdateFile DeepClone()
        {
            UpdateFile file = new UpdateFile();

            file.Name = this.Name;
            file.FileName = this.FileName;
            file.GUID = this.GUID;
            file.Version = this.Version;
            file.TransferOrder = this.TransferOrder;
            file.FileType = this.FileType;
            file.Action = this.Action;

            file.Properties = new List<UpdateFileProperty>();
            this.Properties.ForEach(delegate(UpdateFileProperty p)
            {
                // Each property is copied member by member into a new object instead of being
                // shared, and both members are value-like (an enum and a string).
                file.Properties.Add(new UpdateFileProperty() { Property = p.Property, Value = p.Value });
            });

            return file;
        }
    }

    /// <summary>
    /// One key/value pair on an UpdateFile, where the key is an UpdateFilePropertyType value and
    /// the value is kept as text.
    /// </summary>
    public class UpdateFileProperty
    {
        public UpdateFilePropertyType Property { get; set; }
        public string Value { get; set; }
    }

    public enum UpdateFilePropertyType
    {
        NumPages,
        MenuOrder,
        MenuText
    }
}
