using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml.Serialization;

namespace BoardSharedStructures
{
    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class BoardTaskInfo: INotifyPropertyChanged
    {
        private Guid _taskGuid;
        /// <summary>
        /// Sets/gets the Guid of the task (used for identificating the task in the manager that holds all running tasks)
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public Guid TaskGuid
        {
            get { return _taskGuid; }
            set
            {
                _taskGuid = value;
                NotifyPropertyChanged("TaskGuid");
            }
        }

        /// <summary>
        /// As a byte, the value is limited to 0–255; nothing here clamps it to 100.
        /// </summary>
        private byte _percentCompleted = 0;
        /// <summary>
        /// Gets/sets the current completation percentage of the task 
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public byte PercentCompleted
        {
            get { return _percentCompleted; }
            set
            {
                _percentCompleted = value;
                NotifyPropertyChanged("PercentCompleted");
            }
        }

        private string _taskDescription;
        /// <summary>
        /// Gets/sets the descriptive name of the task
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public string TaskDescription
        {
            get { return _taskDescription; }
            set
            {
                _taskDescription = value;
                NotifyPropertyChanged("TaskDescription");
            }
        }

        private string _fullMethodName;
        /// <summary>
        /// Gets/sets the name of the method executed in this task (plus the namespace)
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public string FullMethodName
        {
            get { return _fullMethodName; }
            set
            {
                _fullMethodName = value;
                NotifyPropertyChanged("FullMethodName");
            }
        }

        private string _currentOperationDescription;
        /// <summary>
        /// Gets/sets the current sub-description of the task. For example, could be used dynamically to describe the current subtask executed in a loop cycle.
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public string CurrentOperationDescription
        {
            get 
            {
                // An empty or null description reads back as "Running...". The getter writes that
                // text into the field without raising PropertyChanged.
                if (string.IsNullOrEmpty(_currentOperationDescription))
                {
                    _currentOperationDescription = "Running...";
                }
                return _currentOperationDescription;
            }
            set
            {
                _currentOperationDescription = value;
                NotifyPropertyChanged("CurrentOperationDescription");
            }
        }

        private DateTime _startTime;
        /// <summary>
        /// Gets/sets the start time of the task
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public DateTime StartTime
        {
            get { return _startTime; }
            set
            {
                _startTime = value;
                NotifyPropertyChanged("StartTime");
            }
        }

        private string _userName;
        /// <summary>
        /// Gets/sets the user that started this task
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                NotifyPropertyChanged("User");
            }
        }


        private bool _isStopRequested;
        /// <summary>
        /// Gets/sets if the stop was requested
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public bool IsStopRequested
        {
            get { return _isStopRequested; }
            set
            {
                _isStopRequested = value;
                NotifyPropertyChanged("IsStopRequested");
            }
        }

        /// <summary>
        /// The thread is excluded from both binary and XML serialization. On a deserialized copy
        /// RunningThread is null, so Kill does nothing there.
        /// </summary>
        [NonSerialized]
        private Thread _runningThread;
        /// <summary>
        /// Gets/sets the thread running the task
        /// </summary>
        [XmlIgnore]
        public Thread RunningThread
        {
            get { return _runningThread; }
            set
            {
                _runningThread = value;
                NotifyPropertyChanged("RunningThread");
            }
        }

        #region constructors

        /// <summary>
        /// For serialization only
        /// </summary>
        public BoardTaskInfo()
        {
            // XmlSerializer runs this constructor and then overwrites StartTime when the stored
            // attribute is present. Otherwise the time of deserialization is kept.
            StartTime = DateTime.Now;
        }

        public BoardTaskInfo(Guid taskGuid)
        {
            TaskGuid = taskGuid;
            IsStopRequested = false;
            StartTime = DateTime.Now;
        }

        public BoardTaskInfo(Guid taskGuid, string taskDescription) : this(taskGuid)
        {
            TaskDescription = taskDescription;
        }

        /// <summary>
        /// Only this constructor and the one chained to it capture RunningThread, and they capture
        /// the thread that calls the constructor. Build the object on the thread that will run the
        /// task, or Kill will target the wrong one.
        /// </summary>
        public BoardTaskInfo(Guid taskGuid, string taskDescription, string user) : this(taskGuid, taskDescription)
        {
            UserName = user;
            RunningThread = Thread.CurrentThread;
        }

        public BoardTaskInfo(Guid taskGuid, string taskDescription, string user, string fullMethodName) : this(taskGuid, taskDescription, user)
        {
            FullMethodName = fullMethodName;
        }
        #endregion
        /// <summary>
        /// Method to kill the task (that will be running in a son thread)
        /// </summary>
        public void Kill()
        {
            // Only a thread that is still alive is aborted; a finished or never-set thread is
            // ignored.
            if ((RunningThread != null) && (RunningThread.IsAlive))
            {
                RunningThread.Abort();
            }
        }

        #region INotifyPropertyChanged

        /// <summary>
        /// field: applies NonSerialized to the backing delegate, so subscribers are not dragged
        /// into binary serialization.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion
    }
}
