// Stand-in for the application that loads the plug-ins: the logbook's custom data fields.
using System;
using System.ComponentModel;
using DravoVanSoftware.Common.Data;
using DravoVanSoftware.Common.Data.Fitness.CustomData;

namespace DravoVanSoftware.SportTracks.Host
{
    /// <summary>
    /// The custom data fields of the logbook.
    /// </summary>
    public class CustomDataFieldDefinitionList : ObservableCollection<ICustomDataFieldDefinition>, ICustomDataFieldDefinitionList
    {
        public ICustomDataFieldDefinition Add(ICustomDataFieldObjectType objectType, ICustomDataFieldDataType dataType, string name)
        {
            return Add(Guid.NewGuid(), objectType, dataType, name);
        }

        public ICustomDataFieldDefinition Add(Guid id, ICustomDataFieldObjectType objectType, ICustomDataFieldDataType dataType, string name)
        {
            CustomDataFieldDefinition definition = new CustomDataFieldDefinition(id, objectType, dataType, name);
            Add(definition);
            return definition;
        }
    }

    /// <summary>
    /// One custom data field.
    /// </summary>
    public class CustomDataFieldDefinition : ICustomDataFieldDefinition
    {
        private Guid id;
        private ICustomDataFieldObjectType objectType;
        private ICustomDataFieldDataType dataType;
        private string name;
        private CustomDataFieldGroupAggregation.AggregationType groupAggregation;
        private string options;
        private Guid createdBy;

        public event PropertyChangedEventHandler PropertyChanged;

        public CustomDataFieldDefinition(Guid id, ICustomDataFieldObjectType objectType, ICustomDataFieldDataType dataType, string name)
        {
            this.id = id;
            this.objectType = objectType;
            this.dataType = dataType;
            this.name = name;
        }

        public Guid Id
        {
            get { return id; }
        }

        public ICustomDataFieldObjectType ObjectType
        {
            get { return objectType; }
        }

        public ICustomDataFieldDataType DataType
        {
            get { return dataType; }
            set { dataType = value; OnPropertyChanged("DataType"); }
        }

        public string Name
        {
            get { return name; }
            set { name = value; OnPropertyChanged("Name"); }
        }

        public CustomDataFieldGroupAggregation.AggregationType GroupAggregation
        {
            get { return groupAggregation; }
            set { groupAggregation = value; OnPropertyChanged("GroupAggregation"); }
        }

        public string Options
        {
            get { return options; }
            set { options = value; OnPropertyChanged("Options"); }
        }

        public Guid CreatedBy
        {
            get { return createdBy; }
            set { createdBy = value; }
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
