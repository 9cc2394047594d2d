/*
 * Defines the abstract base for simulation elements that hold receiving ports, sending ports and a
 * fixed number of child object slots, and that advance a local clock step by step. The order of
 * use is init, then construct: construct opens a temporary registration list, lets the subclass
 * fill it through registerReceivePorts and registerSendPorts, and freezes each batch into an array
 * that the lookup, switch and print methods then walk. Before stepping, areYouReady checks that
 * every port is connected and every slot is filled, and getParameter and getInitialState read
 * brace-delimited blocks into the subclass. The work methods repeatedly ask the subclass for a
 * step, check data availability through canYouCalculate, run calculate and advance _currentTime
 * toward a target taken from the owner chain or from _targetTime. _fixedTime and _targetTime bound
 * rewinding and iteration, and calReq lets another element force one more round of work.
 */
namespace OhymosNet
{
    using System;
    using System.Text;
    using System.IO;

    // base class for all useful entities

    public abstract class OhElement : OhObject
    {
        /// <summary>
        /// Once-only flag for doInitialWork: set only when initialWork succeeds, so a failed
        /// attempt is retried on the next call.
        /// </summary>
        protected internal bool _initialWorkDoneP = false;
        /// <summary>
        /// Once-only flag for doShareInfo, set only after shareInfo has returned true.
        /// </summary>
        protected internal bool _shareInfoDoneP = false;

        /// <summary>
        /// Temporary registration list that exists only while construct runs; before and after it
        /// is null, so register(OhObject) and registerForCLI(OhObject) succeed only from inside
        /// registerReceivePorts and registerSendPorts.
        /// </summary>
        protected internal OhLinkedList _objectList = null;
        protected internal Object[] _receivePortArray = null;   // : OhReceivePort <-
        /// <summary>
        /// -1 means construct has not arranged the receive ports yet; getFromArray rejects a
        /// negative count, and makeObjectArray accepts only a negative count.
        /// </summary>
        protected internal int _numberOfReceivePorts = -1;
        /// <summary>
        /// Filled by construct from the second registration batch.
        /// </summary>
        protected internal Object[] _sendPortArray = null;  // : OhSendPort <-
        /// <summary>
        /// Same -1 "not arranged" rule as _numberOfReceivePorts.
        /// </summary>
        protected internal int _numberOfSendPorts = -1;
        /// <summary>
        /// Fixed-size slots for child objects, allocated once by the ObjectArray setter and filled
        /// through register(OhObject, int).
        /// </summary>
        protected internal OhObject[] _objectArray = null;
        /// <summary>
        /// -1 until the ObjectArray setter runs; after that it is the slot count, and
        /// register(OhObject, int) accepts only indexes 0 to this value minus one.
        /// </summary>
        protected internal int _numberOfObjects = -1;

        /// <summary>
        /// Write-once text set through the DataString setter; restoreSendPortStock parses it and
        /// recordStatus requires it to be set. Only clearDataString resets it.
        /// </summary>
        protected internal string _dataString = null;
        
        /// <summary>
        /// Advanced in place by add in renewCurrentTime and the work loops, so any other field
        /// sharing this object would move with it; setCur2Fix2Tar makes copies for that reason.
        /// </summary>
        protected internal OhTimePoint _currentTime = new OhTimePoint();
        /// <summary>
        /// Null until initialTime creates it, after which calculateTimeStep replaces it on each
        /// loop pass.
        /// </summary>
        protected internal OhTime _timeStep = null;
        /// <summary>
        /// Earliest time that rewindCurrentTime can return to; renewFixedTime moves it forward to
        /// _currentTime.
        /// </summary>
        protected internal OhTimePoint _fixedTime = new OhTimePoint();
        /// <summary>
        /// Upper bound for work2 and hasReachedTargetTime, moved forward by renewTargetTime.
        /// </summary>
        protected internal OhTimePoint _targetTime = new OhTimePoint();
        /// <summary>
        /// Set by calReq so that work0 and work1 run one more round even when _currentTime has
        /// already reached MediumTermTargetTime; cleared after any successful calculate in those
        /// loops.
        /// </summary>
        protected internal bool _calReqP = false;

        public abstract void registerReceivePorts();
        public abstract void registerSendPorts();
        public abstract void setParameter(OhStreamReader aSr);
        public abstract void setInitialState(OhStreamReader aSr);
        public abstract bool initialOutput();
        public abstract OhTime calculateTimeStep();
        public abstract bool canYouCalculate();
        public abstract bool calculate();
        public abstract bool work();
        public abstract void saveTerminalState(StreamWriter aPr);

        /// <summary>
        /// Sets up an element with no child slots and no data string. ObjectArray throws if slots
        /// were already allocated, and DataString throws if a data string is already set, so an
        /// element can only be initialised once.
        /// </summary>
        public override void init(string aObjName, int aObjNum)
        {
            base.init(aObjName, aObjNum);
            this.ObjectArray = 0;
            this.DataString = null;
        }
        /// <summary>
        /// The reader-taking form is not supported here and always throws OhError.
        /// </summary>
        public virtual void init(string aObjName, int aObjNum, OhStreamReader aSr)
        {
            throw new OhError("This init(aObjName, aObjNum, aSr) method is not defined.");
        }
        /// <summary>
        /// Allocates aNumOfObjs empty child slots; a negative count throws ArgumentException from
        /// the ObjectArray setter.
        /// </summary>
        public virtual void init(string aObjName, int aObjNum, int aNumOfObjs)
        {
            base.init(aObjName, aObjNum);
            this.ObjectArray = aNumOfObjs;
            this.DataString = null;
        }
        /// <summary>
        /// Combines slot allocation with a data string, which restoreSendPortStock or recordStatus
        /// can read later.
        /// </summary>
        public virtual void init(string aObjName, int aObjNum, int aNumOfObjs, string aDataStr)
        {
            base.init(aObjName, aObjNum);
            this.ObjectArray = aNumOfObjs;
            this.DataString = aDataStr;
        }
        /// <summary>
        /// Sets a data string and no child slots (ObjectArray = 0 gives an empty array and
        /// _numberOfObjects = 0, not -1).
        /// </summary>
        public virtual void init(string aObjName, int aObjNum, string aDataStr)
        {
            base.init(aObjName, aObjNum);
            this.ObjectArray = 0;
            this.DataString = aDataStr;
        }
        /// <summary>
        /// Leaves the element uninitialised: _numberOfObjects stays -1 and no name is set, so init
        /// must still be called; create relies on this constructor.
        /// </summary>
        public OhElement()
        {
            this._className = "OhElement";
        }
        /// <summary>
        /// init is virtual, so an override in a subclass runs here before that subclass's own
        /// constructor body has executed.
        /// </summary>
        public OhElement(string aObjName, int aObjNum, int aNumOfObjs, string aStr)
        {
            this._className = "OhElement";
            this.init(aObjName, aObjNum, aNumOfObjs, aStr);
        }
        /// <summary>
        /// As above, init dispatches to the most derived override, with zero child slots.
        /// </summary>
        public OhElement(string aObjName, int aObjNum, string aStr)
        {
            this._className = "OhElement";
            this.init(aObjName, aObjNum, aStr);
        }
        /// <summary>
        /// Returns the live object rather than a copy, so callers that change it move this
        /// element's clock.
        /// </summary>
        public virtual OhTimePoint CurrentTime
        {
            get { return this._currentTime; }
        }
        public virtual IOhTimeImmutable TimeStep
        {
            get { return this._timeStep; }
        }
        /// <summary>
        /// Builds a new point, current time plus _timeStep, each time it is read; it is the default
        /// upper end of the data window in NecessaryTimeTo.
        /// </summary>
        public virtual IOhTimePointImmutable NextTime
        {
            get { return OhTimePoint.add(this._currentTime, this._timeStep); }
        }
        /// <summary>
        /// Delegates up the owner chain. Each owner must be an OhElement, and some element higher
        /// up has to override this so the walk ends instead of reaching a null owner.
        /// </summary>
        public virtual OhTimePoint TerminalTime
        {
            get
            {
                return ((OhElement)(this._owner)).TerminalTime;
            }
        }
        /// <summary>
        /// Delegated up the owner chain in the same way as TerminalTime; work0 and work1 stop
        /// stepping once _currentTime reaches this value.
        /// </summary>
        public virtual OhTimePoint MediumTermTargetTime
        {
            get
            {
                return ((OhElement)(this._owner)).MediumTermTargetTime;
            }
        }
        public virtual OhTimePoint FixedTime
        {
            get { return this._fixedTime; }
        }
        public virtual OhTimePoint TargetTime
        {
            get { return this._targetTime; }
        }
        /// <summary>
        /// Write-only and allowed once: it throws if _numberOfObjects is already non-negative or an
        /// array exists. For example, init(name, n, 3) gives three null slots and _numberOfObjects
        /// = 3.
        /// </summary>
        public virtual int ObjectArray
        {
            set
            {
                // Negative counts are rejected before allocation, so the array constructor never
                // sees one.
                if (value < 0)
                {
                    throw new ArgumentException(
                        this.oPrintString("    "));
                }
                // Either sign of earlier allocation blocks a second call, so a slot array that is
                // in use cannot be silently replaced.
                if (this._numberOfObjects >= 0 || this._objectArray != null)
                {
                    throw new OhError(
                        this.oPrintString("    "));
                }
                try {
                    this._objectArray = new OhObject[value];
                } catch (System.IndexOutOfRangeException) {
                    throw new System.IndexOutOfRangeException(
                        this.oPrintString("\t"));
                }
                for (int i = 0; i < value; i++)
                    this._objectArray[i] = null;
                this._numberOfObjects = value;
            }
        }
        /// <summary>
        /// Lower end of the time window that each receive port must be able to supply;
        /// canYouCalculate0 and canYouCalculate1 both use it, and subclasses can widen or shift it.
        /// </summary>
        public virtual IOhTimePointImmutable NecessaryTimeFrom(OhReceivePort aRp)
        {
            return this._currentTime;
        }
        /// <summary>
        /// Upper end of the window: by default one step ahead, so the inputs must cover [current,
        /// current + step].
        /// </summary>
        public virtual IOhTimePointImmutable NecessaryTimeTo(OhReceivePort aRp)
        {
            return this.NextTime;
        }
        /// <summary>
        /// Write-once: any second assignment throws, even an assignment of null, while a value is
        /// held; clearDataString is the only way to reset it.
        /// </summary>
        public virtual string DataString
        {
            set
            {
                if (this._dataString != null)
                    throw new OhError(
                        this.oPrintString("\t"));
                this._dataString = value;
            }
        }

        /// <summary>
        /// Linear search of the registration list matching class, name and number through
        /// objCompare; it returns the first match or null. It works only while construct is
        /// running, because the list is null at other times and that case throws OhError.
        /// </summary>
        public virtual OhObject getFromList(string aClassName, string aObjName, int aObjNum)
        {
            string str;
            if (this._objectList == null)
            {
                str = "\tAsked > [" + aClassName
                    + "] : '" + aObjName
                    + "' : " + aObjNum
                    + " :" + OhObject.NEWLINE
                    + this.oPrintString("\t");
                throw new OhError(
                    "_objectList is null.", str);
            }
            
            // A null entry makes objCompare throw; it is replaced by a NullReferenceException with
            // a clearer message, printed to the console, and rethrown.
            for (int j = 0; j < this._objectList.Count; j++)
            {
                try
                {
                    if (((OhObject)this._objectList[j])
                        .objCompare(aClassName, aObjName, aObjNum))
                        return (OhObject)this._objectList[j];
                }
                catch (System.NullReferenceException exc)
                {
                    exc
                        = new System.NullReferenceException(
                        "At least, an element of _objectList is null.");
                    System.Console.WriteLine(exc.GetType().ToString());
                    System.Console.WriteLine(exc.StackTrace);
                    System.Console.WriteLine(exc.Message);
                    throw exc;
                }
            }
            return null;
        }
        /// <summary>
        /// Same search without the class name; two objects of different classes with equal name and
        /// number are not told apart here.
        /// </summary>
        public virtual OhObject getFromList(string aObjName, int aObjNum)
        {
            string str;
            if (this._objectList == null)
            {
                str = "\tAsked > " + aObjName
                    + " : " + aObjNum
                    + " :" + OhObject.NEWLINE
                    + this.oPrintString("\t");
                throw new OhError(
                    "_objectList is null.", str);
            }

            for (int j = 0; j < this._objectList.Count; j++)
            {
                try
                {
                    if (((OhObject)this._objectList[j])
                        .objCompare(aObjName, aObjNum))
                        return (OhObject)this._objectList[j];
                }
                catch (System.NullReferenceException exc)
                {
                    exc
                        = new System.NullReferenceException(
                        "At least, an element of _objectList is null.");
                    System.Console.WriteLine(exc.GetType().ToString());
                    System.Console.WriteLine(exc.StackTrace);
                    System.Console.WriteLine(exc.Message);
                    throw exc;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Adds aObj to the list being collected by construct and makes this element its owner. It
        /// rejects null, an object without a name or with number -1, and any object whose class,
        /// name and number are already in the current batch.
        /// </summary>
        public virtual void register(OhObject aObj)
        {
            string str;
            if (aObj == null)
            {
                throw new ArgumentException(
                    "\"aObj\"(arg) is null." + OhObject.NEWLINE
                    + this.oPrintString("\t"));
            }

            if (this._objectList == null)
            {
                throw new OhError(
                    "\"_objectList\" is null",
                    this.oPrintString("\t"));
            }

            string className = aObj.ClassName;
            string objectName = aObj.ObjectName;
            int objectNumber = aObj.ObjectNumber;
            if (objectName == null || objectNumber == -1)
            {
                str = aObj.oPrintString("    registered > ")
                    + this.oPrintString("\t");
                throw new OhError(
                    "At least, \"ObjectName\" or \"ObjectNumber\" is not set.", str);
            }

            // The duplicate check covers only the current batch, because construct clears the list
            // between the receive and send batches; a send port may share keys with a receive
            // port.
            if (this.getFromList(className, objectName, objectNumber) != null)
            {
                str = this.oPrintString("\t")
                    + aObj.oPrintString("    registered > ");

                throw new OhError(
                    "\"aObj\"(arg) has been already set in \"_objectList\".", str);
            }

            // Owner is set before the add, so a registered object always points back to this
            // element.
            aObj.Owner = this;
            this._objectList.Add(aObj);
        }
        /// <summary>
        /// Performs the same checks and has the same effect as register(OhObject).
        /// </summary>
        public virtual void registerForCLI(OhObject aObj)
        {
            string str;
            if (aObj == null)
            {
                throw new ArgumentException(
                    "\"aObj\"(arg) is null." + OhObject.NEWLINE
                    + this.oPrintString("\t"));
            }

            if (this._objectList == null)
            {
                throw new OhError(
                    "\"_objectList\" is null",
                    this.oPrintString("\t"));
            }

            string className = aObj.ClassName;
            string objectName = aObj.ObjectName;
            int objectNumber = aObj.ObjectNumber;
            if (objectName == null || objectNumber == -1)
            {
                str = aObj.oPrintString("    registered > ")
                    + this.oPrintString("\t");
                throw new OhError(
                    "At least, \"ObjectName\" or \"ObjectNumber\" is not set.", str);
            }

            if (this.getFromList(className, objectName, objectNumber) != null)
            {
                str = this.oPrintString("\t")
                    + aObj.oPrintString("    registered > ");

                throw new OhError(
                    "\"aObj\"(arg) has been already set in \"_objectList\".", str);
            }

            aObj.Owner = this;
            this._objectList.Add(aObj);
        }
        /// <summary>
        /// Places aObj in child slot aNum. For example, with _numberOfObjects = 3, indexes 0 to 2
        /// are accepted and 3 throws; if the slots were never allocated the count is -1 and every
        /// index throws.
        /// </summary>
        public virtual void register(OhObject aObj, int aNum)
        {
            string str;
            if (aNum < 0
                || aNum >= this._numberOfObjects)
            {
                str = "\tnum (arg) = " + aNum
                    + ", _numberOfObjects = " + this._numberOfObjects
                    + OhObject.NEWLINE
                    + this.oPrintString("\t");
                throw new ArgumentException(
                    "\"aNum\" is out of range of \"_numberOfObjects\"."
                    + OhObject.NEWLINE + str);
            }
            
            if (aObj == null)
            {
                throw new ArgumentException(
                    "\"aObj\"(arg) is null"
                    + OhObject.NEWLINE
                    + this.oPrintString("\t"));
            }

            // Each slot can be filled only once; the error text prints both the first and the
            // second object.
            if (this._objectArray[aNum] != null)
            {
                str = "\tDoubly set _objectArray["
                    + aNum + "]."
                    + OhObject.NEWLINE
                    + this._objectArray[aNum].oPrintString("    first > ")
                    + aObj.oPrintString("    next > ");
                throw new OhError(
                    "\"aObj\"(first arg) have been already set in \"_objectArray\"[\"aNum\"(second arg)].", str);
            }

            // As with list registration, the owner link is set before the object is stored.
            aObj.Owner = this;
            this._objectArray[aNum] = aObj;
        }
        /// <summary>
        /// Performs the same checks and has the same effect as register(OhObject, int).
        /// </summary>
        public virtual void registerForCLI(OhObject aObj, int aNum)
        {
            string str;
            if (aNum < 0
                || aNum >= this._numberOfObjects)
            {
                str = "\tnum (arg) = " + aNum
                    + ", _numberOfObjects = " + this._numberOfObjects
                    + OhObject.NEWLINE
                    + this.oPrintString("\t");
                throw new ArgumentException(
                    "\"aNum\" is out of range of \"_numberOfObjects\"."
                    + OhObject.NEWLINE + str);
            }

            if (aObj == null)
            {
                throw new ArgumentException(
                    "\"aObj\"(arg) is null"
                    + OhObject.NEWLINE
                    + this.oPrintString("\t"));
            }

            if (this._objectArray[aNum] != null)
            {
                str = "\tDoubly set _objectArray["
                    + aNum + "]."
                    + OhObject.NEWLINE
                    + this._objectArray[aNum].oPrintString("    first > ")
                    + aObj.oPrintString("    next > ");
                throw new OhError(
                    "\"aObj\"(first arg) have been already set in \"_objectArray\"[\"aNum\"(second arg)].", str);
            }

            aObj.Owner = this;
            this._objectArray[aNum] = aObj;
        }
        /// <summary>
        /// aNumOfObjs is a one-element array used as an out value. It must still hold the negative
        /// "not arranged" marker; the method writes the list count into it and returns a snapshot
        /// array of the list entries.
        /// </summary>
        public virtual Object[] makeObjectArray(int[] aNumOfObjs)
        {
            if (this._objectList == null)
            {
                throw new OhError(
                    "\"_objectList\" is null",
                    this.oPrintString("\t"));
            }

            // A non-negative entry means the batch was already arranged, so freezing it a second
            // time is refused.
            if (!(aNumOfObjs[0] < 0))
            {
                throw new OhError(
                    "\"aNumOfObjs[0]\" have been already set.",
                    this.oPrintString("\t"));
            }

            aNumOfObjs[0] = this._objectList.Count;
            return (object[])this._objectList.ToArray(typeof(object));
        }
        /// <summary>
        /// Must run once after init: it builds the receive-port array, then the send-port array,
        /// from what the two subclass hooks register. It throws if the list already exists, which
        /// happens when a hook calls construct again while registration is in progress.
        /// </summary>
        public virtual void construct()
        {
            if (this._objectList != null)
            {
                throw new OhError(
                    "\"_objectList\" has been used.",
                    this.oPrintString("    "));
            }
            
            this._objectList = new OhLinkedList();
            this.registerReceivePorts();
            // The current count (-1 when never arranged) goes into a one-element array so
            // makeObjectArray can check the marker and write back the new count.
            int[] numOfReceivePorts = { this._numberOfReceivePorts };
            this._receivePortArray = this.makeObjectArray(numOfReceivePorts);
            this._numberOfReceivePorts = numOfReceivePorts[0];
            // Clearing here keeps the receive ports out of the send-port snapshot and out of the
            // send batch's duplicate check.
            this._objectList.Clear();
            this.registerSendPorts();
            int[] numOfSendPorts = { this._numberOfSendPorts };
            this._sendPortArray = this.makeObjectArray(numOfSendPorts);
            this._numberOfSendPorts = numOfSendPorts[0];
            // Dropping the list ends the registration phase, so any later register(OhObject) call
            // fails with "_objectList is null".
            this._objectList = null;
        }
        /// <summary>
        /// Returns the first element of aObjArray among the first aNumOfObjs entries that matches
        /// all three keys, or null. A negative count means the array was never arranged and throws
        /// ArgumentException; every entry checked before a match must be non-null.
        /// </summary>
        public virtual OhObject getFromArray(
            string aClassName, string aObjName, int aObjNum,
            Object[] aObjArray, int aNumOfObjs)
        {
            if (aNumOfObjs < 0)
            {
                throw new ArgumentException(
                    "The list is not arranged." + OhObject.NEWLINE
                    + this.oPrintString("\t"));
            }

            for (int i = 0; i < aNumOfObjs; i++)
                if (((OhObject)aObjArray[i]).objCompare(aClassName, aObjName, aObjNum))
                    return (OhObject)aObjArray[i];

            return null;
        }
        /// <summary>
        /// Same search by name and number only; it returns the raw array element.
        /// </summary>
        public virtual Object getFromArray(
            string aObjName, int aObjNum,
            Object[] aObjArray, int aNumOfObjs)
        {
            if (aNumOfObjs < 0)
            {
                throw new ArgumentException(
                    "The list is not arranged." + OhObject.NEWLINE
                    + this.oPrintString("\t"));
            }

            for (int i = 0; i < aNumOfObjs; i++)
                if (((OhObject)aObjArray[i]).objCompare(aObjName, aObjNum))
                    return aObjArray[i];

            return null;
        }
        /// <summary>
        /// Strict lookup: unlike getFromArray it never returns null and throws OhError when no
        /// receive port matches.
        /// </summary>
        public virtual Object getReceivePort
            (string aClassName, string aObjName, int aObjNum)
        {
            Object obj = this.getFromArray(
                aClassName, aObjName, aObjNum,
                this._receivePortArray, this._numberOfReceivePorts);
            if (obj == null)
            {
                string str;
                str = "\tAsked >  " + aClassName
                    + " : '" + aObjName
                    + "' : " + aObjNum
                    + " :" + OhObject.NEWLINE
                    + this.oPrintString("\t");
                throw new OhError(
                    "The appointed object(receiving port) was not registered.", str);
            }
            return obj;
        }
        /// <summary>
        /// Two-key form that assumes object number 0.
        /// </summary>
        public virtual Object getReceivePort
            (string aClassName, string aObjName)
        {
            Object obj = this.getFromArray(
                aClassName, aObjName, 0,
                this._receivePortArray, this._numberOfReceivePorts);
            if (obj == null)
            {
                string str;
                str = "\tAsked > '" + aObjName
                    + "' : 0" + " :"
                    + OhObject.NEWLINE
                    + this.oPrintString("\t");
                throw new OhError(
                    "The appointed object(receiving port) was not registered.", str);
            }
            return obj;
        }
        /// <summary>
        /// Strict send-port lookup by class, name and number.
        /// </summary>
        public virtual Object getSendPort
            (string aClassName, string aObjName, int aObjNum)
        {
            Object obj = this.getFromArray(
                aClassName, aObjName, aObjNum,
                this._sendPortArray, this._numberOfSendPorts);
            if (obj == null)
            {
                string str;
                str = "\tAsked > '" + aObjName
                    + "' : " + aObjNum
                    + " :"
                    + OhObject.NEWLINE
                    + this.oPrintString("\t");
                throw new OhError(
                    "The appointed object(sending port) was not registered.", str);
            }
            return obj;
        }
        /// <summary>
        /// Send-port lookup that assumes number 0.
        /// </summary>
        public virtual Object getSendPort
            (string aClassName, string aObjName)
        {
            Object obj = this.getFromArray(
                aClassName, aObjName, 0,
                this._sendPortArray, this._numberOfSendPorts);
            if (obj == null)
            {
                string str;
                str = "\tAsked > '" + aObjName
                    + "' : 0 :"
                    + OhObject.NEWLINE
                    + this.oPrintString("\t");
                throw new OhError(
                    "The appointed object(sending port) was not registered.", str);
            }
            return obj;
        }
        /// <summary>
        /// Receive-port lookup that ignores class and matches name and number only.
        /// </summary>
        public virtual Object getReceivePort
            (string aObjName, int aObjNum)
        {
            Object obj = this.getFromArray(
                aObjName, aObjNum,
                this._receivePortArray, this._numberOfReceivePorts);
            if (obj == null)
            {
                string str;
                str = "\tAsked > '" + aObjName
                    + "' : " + aObjNum
                    + " :"
                    + OhObject.NEWLINE
                    + this.oPrintString("\t");
                throw new OhError(
                    "The appointed object(receiving port) was not registered.", str);
            }
            return obj;
        }
        /// <summary>
        /// Receive-port lookup by name alone, with number 0.
        /// </summary>
        public virtual Object getReceivePort
            (string aObjName)
        {
            Object obj = this.getFromArray(
                aObjName, 0,
                this._receivePortArray, this._numberOfReceivePorts);
            if (obj == null)
            {
                string str;
                str = "\tAsked > '" + aObjName
                    + "' : 0 :"
                    + OhObject.NEWLINE
                    + this.oPrintString("\t");
                throw new OhError(
                    "The appointed object(receiving port) was not registered.", str);
            }
            return obj;
        }
        /// <summary>
        /// Send-port lookup by name and number, ignoring class.
        /// </summary>
        public virtual Object getSendPort
            (string aObjName, int aObjNum)
        {
            Object obj = this.getFromArray(
                aObjName, aObjNum,
                this._sendPortArray, this._numberOfSendPorts);
            if (obj == null)
            {
                string str;
                str = "\tAsked > '" + aObjName
                    + "' : " + aObjNum
                    + " :"
                    + OhObject.NEWLINE
                    + this.oPrintString("\t");
                throw new OhError(
                    "The appointed object(sending port) was not registered.", str);
            }
            return obj;
        }
        /// <summary>
        /// Send-port lookup by name alone, with number 0.
        /// </summary>
        public virtual Object getSendPort
            (string aObjName)
        {
            Object obj = this.getFromArray(
                aObjName, 0,
                this._sendPortArray, this._numberOfSendPorts);
            if (obj == null)
            {
                string str;
                str = "\tAsked > '" + aObjName
                    + "' : 0 :"
                    + OhObject.NEWLINE
                    + this.oPrintString("\t");
                throw new OhError(
                    "The appointed object(sending port) was not registered.", str);
            }
            return obj;
        }

        /// <summary>
        /// Searches the child slots. If the slots were never allocated, _numberOfObjects is -1 and
        /// getFromArray throws ArgumentException before any search.
        /// </summary>
        public virtual Object getObject
            (string aClassName, string aObjName, int aObjNum)
        {
            Object obj = this.getFromArray(
                aClassName, aObjName, aObjNum,
                this._objectArray, this._numberOfObjects);
            if (obj == null)
            {
                string str;
                str = "\tAsked > '" + aObjName
                    + "' : " + aObjNum
                    + " :"
                    + OhObject.NEWLINE
                    + this.oPrintString("\t");
                throw new OhError(
                    "The appointed object was not registered.", str);
            }
            return obj;
        }
        /// <summary>
        /// Child lookup with object number 0.
        /// </summary>
        public virtual Object getObject
            (string aClassName, string aObjName)
        {
            Object obj = this.getFromArray(
                aClassName, aObjName, 0,
                this._objectArray, this._numberOfObjects);
            if (obj == null)
            {
                string str;
                str = "\tAsked > '" + aObjName
                    + "' : 0 :"
                    + OhObject.NEWLINE
                    + this.oPrintString("\t");
                throw new OhError(
                    "The appointed object was not registered.", str);
            }
            return obj;
        }
        /// <summary>
        /// In this class every getComponent overload throws OhError; only the arguments and the
        /// element's description go into the message.
        /// </summary>
        public virtual OhObject getComponent
            (string aClassName, string aObjName, int aObjNum)
        {
            string str;
            str = "\taClassName (arg) = " + aClassName + OhObject.NEWLINE
                + "aObjName (arg) = " + aObjName + OhObject.NEWLINE
                + "aObjNum (arg) = " + aObjNum + OhObject.NEWLINE
                + this.oPrintString("\t");
            throw new OhError(
                "\"OhElemet\" cannot have any component.", str);
        }
        public virtual OhObject getComponent
            (string aClassName, string aObjName)
        {
            string str;
            str = "\taClassName (arg) = " + aClassName + OhObject.NEWLINE
                + "aObjName (arg) = " + aObjName + OhObject.NEWLINE
                + "aObjNum (arg) = 0" + OhObject.NEWLINE
                + this.oPrintString("\t");
            throw new OhError(
                "\"OhElemet\" cannot have any component.", str);
        }
        /// <summary>
        /// Builds the same kind of message through a StringWriter and oPrint instead of
        /// oPrintString.
        /// </summary>
        public virtual object getComponent(string aObjName, int aObjNum)
        {
            StringWriter sw;
            string str;
            sw = new StringWriter();
            sw.Write("aObjName (arg) = " + aObjName + OhObject.NEWLINE
                + "aObjNum (arg) = " + aObjNum + OhObject.NEWLINE);
            this.oPrint(sw, "\t");
            str = sw.ToString(); sw.Close();
            throw new OhError(
                "\"OhElemet\" cannot have any component.", str);
        }
        public virtual object getComponent(string aObjName)
        {
            string str;
            str = "aObjName (arg) = " + aObjName + OhObject.NEWLINE
                + "aObjNum (arg) = 0" + OhObject.NEWLINE
                + this.oPrintString("\t");
            throw new OhError(
                "\"OhElemet\" cannot have any component.", str);
        }
        /// <summary>
        /// Forwards the switch to every receive port and then to every send port, in array order.
        /// </summary>
        public virtual void doSwitch()
        {
            int i;
            for (i = 0; i < this._numberOfReceivePorts; i++)
                ((OhPort)this._receivePortArray[i]).doSwitch();
            for (i = 0; i < this._numberOfSendPorts; i++)
                ((OhPort)this._sendPortArray[i]).doSwitch();
        }
        /// <summary>
        /// Either returns true or throws; it never returns false. Each unready port is printed to
        /// standard error before the throw, so one failure report lists every unconnected port of
        /// that kind.
        /// </summary>
        public virtual bool areYouReady()
        {
            bool readyP = true;
            int i;
            bool flagP;
            flagP = true;
            for (i = 0; i < this._numberOfReceivePorts; i++)
                if (!((OhPort)this._receivePortArray[i]).areYouReady())
                {
                    // The writer is not closed, and AutoFlush makes each port description appear
                    // immediately.
                    StreamWriter err = new StreamWriter(
                        Console.OpenStandardError(), System.Text.Encoding.Default);
                    err.AutoFlush = true;
                    ((OhPort)this._receivePortArray[i]).oPrint(err, "\t");
                    flagP = false;
                }
            if (!flagP)
            {
                throw new OhError(
                    "Receive ports or relay ports are not connected.",
                    this.oPrintString("\t"));
            }

            flagP = true;
            for (i = 0; i < this._numberOfSendPorts; i++)
                if (!((OhPort)this._sendPortArray[i]).areYouReady())
                {
                    StreamWriter err = new StreamWriter(
                        Console.OpenStandardError(), System.Text.Encoding.Default);
                    err.AutoFlush = true;
                    ((OhPort)this._sendPortArray[i]).oPrint(err, "\t");
                    flagP = false;
                }
            if (!flagP)
            {
                throw new OhError(
                    "Receive ports or relay ports are not connected.",
                    this.oPrintString("\t"));
            }

            flagP = true;
            // The child-slot check throws at the first empty slot instead of collecting all of
            // them.
            for (i = 0; i < this._numberOfObjects; i++)
                if (this._objectArray[i] == null)
                {
                    string str;
                    str = "\t_objectArray[" + i + "] has not set."
                        + OhObject.NEWLINE
                        + this.oPrintString("\t");
                    throw new OhError(str);
                }
            if (!flagP)
            {
                throw new OhError(
                    this.oPrintString("\t"));
            }

            return readyP;
        }
        /// <summary>
        /// Resetting to null is what lets the write-once DataString setter accept a new value.
        /// </summary>
        public virtual void clearDataString()
        {
            this._dataString = null;
        }
        /// <summary>
        /// Returns the next meaningful line, or null at the end of input; aStockP and aIntFlag are
        /// one-element arrays used as in/out values. When aStockP[0] is true, the line already
        /// passed in as aStr is reused and the flag is cleared, so a caller can push back one line.
        /// </summary>
        public virtual string getLine(OhStreamReader aSr,
            string aStr, bool[] aStockP, int[] aIntFlag)
        {
            try
            {
                string str = null;
                if (!aStockP[0])
                {
                    while (true)
                    {
                        // Lines are skipped only when empty or when their very first character is
                        // '#', which is checked before trimming; "  # x" is therefore returned,
                        // and aIntFlag[0] gets the code of '#'.
                        if ((aStr = aSr.ReadLine()) == null)	return null;
                        if (aStr.Length == 0 || aStr.Substring(0, 1).Equals("#"))
                            continue;
                        str = aStr.Trim();
                        break;
                    }
                    // aIntFlag[0] receives the character code of the first non-blank character,
                    // which lets the caller branch on the line kind without parsing it.
                    aIntFlag[0] = str[0];
                }
                else
                {
                    aStockP[0] = false;
                    str = aStr.Trim();
                    aIntFlag[0] = str[0];
                }
            }
            catch (Exception)
            {
                // Any failure is wrapped, including a line made only of whitespace, whose trimmed
                // form has no first character to read.
                throw new OhError(
                    "Error in getLine()." + OhObject.NEWLINE +
                    this.oPrintString("\t"));
            }
            // The untrimmed line is returned, while the flag comes from the trimmed text.
            return aStr;
        }
        
        /// <summary>
        /// Expects a block of the form "{" (rest of that line ignored), the subclass's parameter
        /// lines consumed by setParameter, then "}" (rest of that line ignored). A -1 result from
        /// skipWhites is treated as a file error at either brace.
        /// </summary>
        public virtual void getParameter(OhStreamReader aSr)
        {
            try
            {
                string str;
                if (aSr.skipWhites() == -1)
                {
                    throw new OhError("Parameter file error.");
                }
                if ((char)aSr.Read() != '{')
                {
                    str = "Now reading parameters for " + OhObject.NEWLINE
                        + this.oPrintString(" > ");
                    throw new OhError(
                        "{ should come first", str);
                }
                // Discards whatever follows the opening brace on its line, so setParameter starts
                // on the next line.
                aSr.ReadLine();
                
                this.setParameter(aSr);
                
                if (aSr.skipWhites() == -1)
                {
                    throw new OhError("Parameter file error.");
                }
                if ((char)aSr.Read() != '}')
                {
                    str = "Now reading parameters for " + OhObject.NEWLINE
                        + this.oPrintString(" > ");
                    throw new OhError
                        ("Should end with }", str);
                }
                // Consumes the remainder of the closing-brace line so the next element's block
                // starts cleanly.
                aSr.ReadLine();
            }
            catch (System.IO.IOException)
            {
                throw new OhError(
                    "Error in parameter line.", this.oPrintString("\t"));
            }
        }
        /// <summary>
        /// Uses the same brace-delimited layout as getParameter, but hands the body to
        /// setInitialState.
        /// </summary>
        public virtual void getInitialState(OhStreamReader aSr)
        {
            try
            {
                string str;
                if (aSr.skipWhites() == -1)
                {
                    throw new OhError
                        ("Initial state file error.");
                }
                if ((char)aSr.Read() != '{')
                {
                    str = "Now reading parameters for " + OhObject.NEWLINE
                        + this.oPrintString(" > ");
                    throw new OhError(
                        "{ should come first", str);
                }
                aSr.ReadLine();
                
                this.setInitialState(aSr);
                
                if (aSr.skipWhites() == -1)
                {
                    throw new OhError
                        ("Initial state file error.");
                }
                if ((char)aSr.Read() != '}')
                {
                    str = "Now reading parameters for " + OhObject.NEWLINE
                        + this.oPrintString(" > ");
                    throw new OhError(
                        "Should end with {", str);
                }
                aSr.ReadLine();
            }
            catch (System.IO.IOException)
            {
                throw new OhError(
                    "Error in initial state line.",this.oPrintString("\t"));
            }
        }

        /// <summary>
        /// Default hook reporting success; doShareInfo calls it until it returns true.
        /// </summary>
        public virtual bool shareInfo()
        {
            return true;
        }
        /// <summary>
        /// Returns E_ALREADY after the first success, E_UNDONE when shareInfo declines (leaving the
        /// flag clear so a later call retries), and E_DONE when it succeeds for the first time.
        /// </summary>
        public virtual OperationFlag doShareInfo()
        {
            if (this._shareInfoDoneP) return OperationFlag.E_ALREADY;
            else if (!this.shareInfo()) return OperationFlag.E_UNDONE;
            else
            {
                this._shareInfoDoneP = true;
                return OperationFlag.E_DONE;
            }
        }

        /// <summary>
        /// Writes a header "class name number (", then for each send port a "(i) # sending ports
        /// number." line followed by that port's own stock output, then ")". Nothing is written
        /// when there are no send ports, including the -1 unarranged case.
        /// </summary>
        public virtual void saveSendPortStock(StreamWriter aSw)
        {
            int i;
            if (this._numberOfSendPorts <= 0) return;
            aSw.Write(this._className + " " + this._objectName + " " + this._objectNumber + " ("
                + OhObject.NEWLINE);
            for (i = 0; i < this._numberOfSendPorts; i++)
            {
                aSw.Write("(" + i + ") # sending ports number."
                    + OhObject.NEWLINE);
                ((OhSendPort)this._sendPortArray[i]).saveSendPortStock(aSw);
            }
            aSw.Write(")" + OhObject.NEWLINE);
        }
        /// <summary>
        /// Reads DataString as, for each send port in order: its index, a stock count, then four
        /// words per stock item. For example, "0 2 a b c d e f g h 1 0" gives port 0 two items and
        /// port 1 none. An index out of order throws. Read and format errors are only printed, so the
        /// stock restored up to that point is kept.
        /// </summary>
        public virtual void restoreSendPortStock()
        {
            int restoredPortNb, restoredStockNb;
            string str = this._dataString;
            try
            {
                OhStringReader sr = new OhStringReader(str);
                // The loop bound is _numberOfSendPorts, so before construct the count is -1 and
                // nothing is read.
                for (int i0 = 0; i0 < this._numberOfSendPorts; i0++)
                {
                    // Each port section must start with its own index; for port 0, "1" throws
                    // OhError, which is not one of the caught types and so propagates.
                    restoredPortNb = int.Parse(sr.readWord());
                    if (restoredPortNb != i0)
                    {
                        throw new OhError(
                            this.oPrintString("\t"));
                    }
                    restoredStockNb = int.Parse(sr.readWord());
                    for (int i1 = 0; i1 < restoredStockNb; i1++)
                    {
                        // Each stock item is four space-joined words (year tsec frac value) handed
                        // to the port as one string.
                        str = sr.readWord() + " " + sr.readWord() + " " + sr.readWord() + " " + sr.readWord();
                        ((OhSendPort)this._sendPortArray[i0]).sendByString(str);
                    }
                }
            }
            catch (System.IO.IOException exc)
            {
                Console.WriteLine(exc.StackTrace);
            }
            catch (System.FormatException exc)
            {
                Console.WriteLine(exc.StackTrace);
            }
        }
        
        /// <summary>
        /// Copies the current time into fresh objects instead of sharing it; otherwise the in-place
        /// add in renewCurrentTime would move the fixed and target times along with the clock.
        /// </summary>
        public virtual void setCur2Fix2Tar()
        {
            OhTimePoint targetTime = new OhTimePoint();
            targetTime.copy(this._currentTime);
            this._targetTime = targetTime;
            OhTimePoint fixedTime = new OhTimePoint();
            fixedTime.copy(this._currentTime);
            this._fixedTime = fixedTime;
        }
        /// <summary>
        /// Advances the clock in place by the last step; _timeStep must already be set by
        /// initialTime or calculateTimeStep.
        /// </summary>
        public virtual void renewCurrentTime()
        {
            this._currentTime.add(this._timeStep);
        }
        /// <summary>
        /// Rolls the clock back to the last fixed point, which is allowed only when current is
        /// strictly later; equal times throw. For example, fixed 4 and current 6 gives current 4.
        /// </summary>
        public virtual void rewindCurrentTime()
        {
            if (!(this._currentTime.CompareTo(this._fixedTime) > 0))
            {
                throw new OhError(
                    "'_currentTime' not exceeds '_fixedTime.'",
                    this.oPrintString(" > "));
            }
            this._currentTime.copy(this._fixedTime);
        }
        /// <summary>
        /// Commits the current time as the new fixed point, under the same strict ordering rule;
        /// after this call a rewind returns here.
        /// </summary>
        public virtual void renewFixedTime()
        {
            if (!(this._currentTime.CompareTo(this._fixedTime) > 0))
            {
                throw new OhError(
                    "'_fixedTime' exceeds '_currentTime.'",
                    this.oPrintString(" > "));
            }
            this._fixedTime.copy(this._currentTime);
        }
        public virtual void initializeTargetTime()
        {
        }
        /// <summary>
        /// Moves the target forward by aT. Under DO_NOT_GO_BEYOND_TERMINAL_TIME a step that would
        /// pass the terminal time is shortened to land on it exactly: target 8, aT 5 and terminal
        /// 10 give ot = 2 and a new target of 10.
        /// </summary>
        public virtual void renewTargetTime(IOhTimeImmutable aT)
        {
            // Builds an OhTime from aT's seconds and fraction so that add receives a concrete
            // time; it is replaced below if the step is clamped.
            OhTime ot = new OhTime(aT.Sec, aT.Frac);
            OhTimePoint otp = OhTimePoint.add(this._targetTime, aT);
            if (otp.CompareTo(this.TerminalTime) > 0)    //  terminal control is executed in next step.
            {
                // The clamp applies only while the target is still before the terminal time; a
                // target already at or past it receives the full step.
                if (OhOption.Default.TimeControlOption == TimeControl.DO_NOT_GO_BEYOND_TERMINAL_TIME
                    && this._targetTime.CompareTo(this.TerminalTime) < 0)
                {
                    ot = OhTimePoint.sub(this.TerminalTime, this._targetTime);
                }
            }
            this._targetTime.add(ot);
        }
        /// <summary>
        /// Throws OhError in this class.
        /// </summary>
        public virtual OhTime calculateIterationStep()
        {
            throw new OhError(
                "'_fixedTime' exceeds '_currentTime.'", 
                this.oPrintString("\t"));
        }

        /// <summary>
        /// Only a start time strictly after OhTimePoint.ZERO is copied; otherwise the current time
        /// keeps its earlier value. In both cases the step is reset to a new OhTime.
        /// </summary>
        public virtual void initialTime(OhTimePoint aTp)
        {
            if (aTp.CompareTo(OhTimePoint.ZERO) > 0)
            {
                this._currentTime.copy(aTp);
            }
            this._timeStep = new OhTime();
        }
        /// <summary>
        /// If initialOutput reports failure, setDataPackArray is skipped and false is returned, so
        /// doInitialWork leaves its flag clear and can try again.
        /// </summary>
        public virtual bool initialWork()
        {
            if (!this.initialOutput()) return false;
            this.setDataPackArray();
            return true;
        }
        /// <summary>
        /// Uses the same once-only scheme as doShareInfo: E_ALREADY, E_UNDONE or E_DONE.
        /// </summary>
        public virtual OperationFlag doInitialWork()
        {
            if (this._initialWorkDoneP) return OperationFlag.E_ALREADY;
            else if (!initialWork()) return OperationFlag.E_UNDONE;
            else
            {
                this._initialWorkDoneP = true;
                return OperationFlag.E_DONE;
            }
        }
        
        /// <summary>
        /// Checks every receive port against [NecessaryTimeFrom, NecessaryTimeTo] and does not stop
        /// at the first miss, so each port that lacks data gets calReq in a single pass.
        /// </summary>
        public virtual bool canYouCalculate0()
        {
            bool readyP = true;
            for (int receivePortLoopCounter = 0; receivePortLoopCounter < this._numberOfReceivePorts; receivePortLoopCounter++)
            {
                IOhTimePointImmutable inTt, inTtb;
                OhReceivePort aRp = (OhReceivePort)this._receivePortArray[receivePortLoopCounter];
                inTt = this.NecessaryTimeFrom(aRp);
                inTtb = this.NecessaryTimeTo(aRp);
                if (!aRp.canYouGetData(inTt, inTtb))
                {
                    aRp.calReq();
                    readyP = false;
                }
            }
            return readyP;
        }
        /// <summary>
        /// Variant that asks each port for a single instant (From to From) rather than a span, and
        /// sends calReq to every port that cannot supply it.
        /// </summary>
        public virtual bool canYouCalculate1()
        {
            bool readyP = true;
            for (int receivePortLoopCounter = 0;
                receivePortLoopCounter < this._numberOfReceivePorts;
                receivePortLoopCounter++)
            {
                IOhTimePointImmutable ot;
                Object obj = this._receivePortArray[receivePortLoopCounter];
                ot = this.NecessaryTimeFrom((OhReceivePort)obj);
                if (!((OhPort)obj).canYouGetData(ot, ot))
                {
                    ((OhPort)obj).calReq();
                    readyP = false;
                }
            }
            return readyP;
        }
        /// <summary>
        /// Forwards to send ports only; the work loops call it after stepping.
        /// </summary>
        public virtual void setDataPackArray()
        {
            for (int i = 0; i < this._numberOfSendPorts; i++)
            {
                ((OhPort)this._sendPortArray[i]).setDataPackArray();
            }
        }
        /// <summary>
        /// Trims stocked data on both receive and send ports, receive ports first.
        /// </summary>
        public virtual void reduceDataPackStock()
        {
            int i;
            for (i = 0; i < this._numberOfReceivePorts; i++)
                ((OhPort)this._receivePortArray[i]).reduceDataPackStock();
            for (i = 0; i < this._numberOfSendPorts; i++)
                ((OhPort)this._sendPortArray[i]).reduceDataPackStock();
        }

        /// <summary>
        /// Default status hook that does nothing; recordStatus ignores its result.
        /// </summary>
        public virtual bool printStatus()
        {
            return true;
        }
        /// <summary>
        /// Requires a data string before printing and then always reports true.
        /// </summary>
        public virtual bool recordStatus()
        {
        if (this._dataString == null)
        {
        throw new OhError(
        this.oPrintString("\t"));
        }
        this.printStatus();
        return true;
        }

        /// <summary>
        /// Steps toward MediumTermTargetTime with a step recomputed on every pass. It returns false
        /// without publishing if the first pass cannot run, and otherwise publishes through
        /// setDataPackArray and reduceDataPackStock after the last successful step.
        /// </summary>
        public virtual bool work0() 
        {
            // Nothing to do when the medium-term target is already reached, unless calReq has
            // asked for another round.
            if (!this._calReqP && this._currentTime.CompareTo(this.MediumTermTargetTime) >= 0) return false;
            bool hadAtLeastOneCalculationP = false;
            while (true)
            {
                this._timeStep = this.calculateTimeStep();
                if (this._timeStep.toDouble() <= 0.0)
                {
                    // A zero step returns false at once, skipping the publishing steps; a negative
                    // step is treated as invalid and throws.
                    if (this._timeStep.toDouble() == 0.0) return false;
                    string str = "\t_currentTime = " + _currentTime
                    + ", _timeStep = " + _timeStep + OhObject.NEWLINE
                    + this.oPrintString("\t");
                    throw new ArgumentException(str);
                }

                OhTimePoint nextTime = OhTimePoint.add(this._currentTime, this._timeStep);
                // Example: current 9, step 2 and terminal 10 gives next 11; with
                // DO_NOT_GO_BEYOND_TERMINAL_TIME the step becomes 1, while under any other option
                // the step goes past the terminal time.
                if (nextTime.CompareTo(this.TerminalTime) > 0)    //  terminal control is executed in next step.
                {
                    if (OhOption.Default.TimeControlOption == TimeControl.DO_NOT_GO_BEYOND_TERMINAL_TIME)
                    {
                        this._timeStep = OhTimePoint.sub(this.TerminalTime, this._currentTime);
                    }
                }

                if (!this.canYouCalculate())
                {
                    // A failure after at least one successful step only ends the loop, so the
                    // progress already made is still published below.
                    if (!hadAtLeastOneCalculationP) return false;
                    break;
                }
                if (!this.calculate())
                {
                    if (!hadAtLeastOneCalculationP) return false;
                    break;
                }
                // A successful calculate satisfies any pending request, and only then is the clock
                // advanced by the step that was used.
                hadAtLeastOneCalculationP = true; this._calReqP = false;
                this._currentTime.add(this._timeStep);
                // Stops once the clock reaches the medium-term target; with current 0, target 3
                // and steps of 1, three calculations run before the loop ends.
                if (!(this._currentTime.CompareTo(this.MediumTermTargetTime) < 0)) break;
            }
            this.setDataPackArray();
            this.reduceDataPackStock();
            return true;
        }
        /// <summary>
        /// Like work0, but the step is not recomputed: it uses the _timeStep already present, which
        /// calculate or earlier code must keep valid.
        /// </summary>
        public virtual bool work1()
        {
            if (!this._calReqP && this._currentTime.CompareTo(this.MediumTermTargetTime) >= 0) return false;
            bool hadAtLeastOneCalculationP = false;
            while (true)
            {
                if (!this.canYouCalculate())
                {
                    if (!hadAtLeastOneCalculationP) return false;
                    break;
                }
                if (!this.calculate())
                {
                    if (!hadAtLeastOneCalculationP) return false;
                    break;
                }
                hadAtLeastOneCalculationP = true; this._calReqP = false;
                // A non-positive step after a successful calculate ends the loop without advancing
                // the clock, though the results are still published.
                if (this._timeStep.toDouble() <= 0.0) break;
                this._currentTime.add(this._timeStep);
                if (!(this._currentTime.CompareTo(this.MediumTermTargetTime) < 0)) break;
            }
            this.setDataPackArray();
            this.reduceDataPackStock();
            return true;
        }
        /// <summary>
        /// Iteration variant bounded by _targetTime. It refuses to run once fixed or current time
        /// has reached the terminal time, and it leaves publishing and _calReqP to the caller.
        /// </summary>
        public virtual bool work2()
        {
            if (!(this._fixedTime.CompareTo(this.TerminalTime) < 0)) return false;
            if (!(this._currentTime.CompareTo(this.TerminalTime) < 0)) return false;
            bool hadAtLeastOneCalculationP = false;
            while (true)
            {
                this._timeStep = this.calculateTimeStep();
                if (this._timeStep.toDouble() <= 0.0)
                {
                    if (this._timeStep.toDouble() == 0.0) return false;
                    string str = "\t_currentTime = " + this._currentTime
                    + ", _timeStep = " + this._timeStep + OhObject.NEWLINE
                    + this.oPrintString("\t");
                    throw new ArgumentException(str);
                }
                OhTimePoint postT = OhTimePoint.add(this._currentTime, this._timeStep);
                // Clips the step so the clock lands exactly on the target: current 4, target 5 and
                // step 2 give a step of 1.
                if (postT.CompareTo(this._targetTime) > 0)
                    this._timeStep = OhTimePoint.sub(this._targetTime, this._currentTime);
                if (!this.canYouCalculate())
                {
                    if (!hadAtLeastOneCalculationP) return false;
                    break;
                }
                if (!this.calculate())
                {
                    if (!hadAtLeastOneCalculationP) return false;
                    break;
                }
                hadAtLeastOneCalculationP = true;
                this._currentTime.add(this._timeStep);
                // Ends the pass when the target is reached; hasReachedTargetTime applies the same
                // test.
                if (!(this._currentTime.CompareTo(this._targetTime) < 0)) break;
            }
            return true;
        }

        /// <summary>
        /// True when current time is at or past the target time.
        /// </summary>
        public virtual bool hasReachedTargetTime()
        {
            if (!(this._currentTime.CompareTo(this._targetTime) < 0)) return true;
            return false;
        }
        /// <summary>
        /// Throws OhError in this class.
        /// </summary>
        public virtual bool hasConverged()
        {
            throw new OhError(
                this.oPrintString("\t"));
        }
        /// <summary>
        /// Order matters: stocked data is sent first, then packed and trimmed. In this class
        /// sendStockedData throws, so flushData requires an override of it.
        /// </summary>
        public virtual void flushData()
        {
            sendStockedData();
            setDataPackArray();
            reduceDataPackStock();
        }
        public virtual void sendStockedData()
        {
            throw new OhError(this.oPrintString("\t"));
        }
        /// <summary>
        /// Computes a step only so that canYouCalculate sees the window it would use
        /// (NecessaryTimeTo depends on _timeStep). With canYouCalculate0, that pass sends calReq to
        /// each receive port lacking data. The old step is restored and _calReqP forces the next
        /// work0 or work1 to run.
        /// </summary>
        public virtual void calReq()
        {
            OhTime bufStp = this._timeStep;
            this._timeStep = this.calculateTimeStep();
            this.canYouCalculate();
            this._timeStep = bufStp;
            this._calReqP = true;
        }

        // print-methods. In order to print out connection.

        public virtual void printObjects(StreamWriter aSw, string aHead,
            string aTitle, Object[] aPortArray, int aNumOfObjs)
        {
            // With a title, writes head and title followed by this element's description; without
            // one, writes the description at the given head.
            if (aTitle != null)
            {
                aSw.Write(aHead + aTitle);
                this.oPrint(aSw, "of : ");
            }
            else
                this.oPrint(aSw, aHead);
            // Each port or object is printed on its own line, prefixed by aHead and indented four
            // more spaces by cPrint.
            for (int i = 0; i < aNumOfObjs; i++)
            {
                aSw.Write(aHead);
                ((OhObject)aPortArray[i]).cPrint(aSw, "    ");
            }
        }
        /// <summary>
        /// Writes the receive-port listing to the given writer with the caller's indentation.
        /// </summary>
        public virtual void printReceivePorts(StreamWriter aSw, string aHead)
        {
            printObjects(aSw, aHead, "receiving ports :",
                this._receivePortArray, this._numberOfReceivePorts);
        }
        /// <summary>
        /// Uses a four-space default indentation.
        /// </summary>
        public virtual void printReceivePorts(StreamWriter aSw)
        {
            printObjects(aSw, "    ", "receiving ports :",
                this._receivePortArray, this._numberOfReceivePorts);
        }
        public virtual void printReceivePorts(string aHead)
        {
            // Writes to standard error through a writer that is never closed; AutoFlush makes sure
            // the text is not left in its buffer.
            StreamWriter sw = new StreamWriter(
                Console.OpenStandardError(), System.Text.Encoding.Default);
            sw.AutoFlush = true;
            printObjects(sw, aHead, "receiving ports :",
                this._receivePortArray, this._numberOfReceivePorts);
        }
        public virtual void printReceivePorts()
        {
            StreamWriter sw = new StreamWriter(
                Console.OpenStandardError(), System.Text.Encoding.Default);
            sw.AutoFlush = true;
            printObjects(sw, "    ", "receiving ports :",
                this._receivePortArray, this._numberOfReceivePorts);
        }
        /// <summary>
        /// Send-port counterparts of the printReceivePorts overloads.
        /// </summary>
        public virtual void printSendPorts(StreamWriter aSw, string aHead)
        {
            printObjects(aSw, aHead, "sending ports :",
                this._sendPortArray, this._numberOfSendPorts);
        }
        public virtual void printSendPorts(StreamWriter aSw)
        {
            printObjects(aSw, "    ", "sending ports :",
                this._sendPortArray, this._numberOfSendPorts);
        }
        public virtual void printSendPorts(string aHead)
        {
            StreamWriter sw = new StreamWriter(
                Console.OpenStandardError(), System.Text.Encoding.Default);
            sw.AutoFlush = true;
            printObjects(sw, aHead, "sending ports :",
                this._sendPortArray, this._numberOfSendPorts);
        }
        public virtual void printSendPorts()
        {
            StreamWriter sw = new StreamWriter(
                Console.OpenStandardError(), System.Text.Encoding.Default);
            sw.AutoFlush = true;
            printObjects(sw, "    ", "sending ports :",
                this._sendPortArray, this._numberOfSendPorts);
        }
        /// <summary>
        /// Prints each port and then its connections, indented four spaces deeper. Receive ports
        /// are cast to OhSenderPort as well, so every port here must be an OhSenderPort.
        /// </summary>
        public virtual void printConnection(StreamWriter aSw, string aHead)
        {
            string str = aHead + "    "; int i;
            for (i = 0; i < this._numberOfReceivePorts; i++)
            {
                ((OhSenderPort)this._receivePortArray[i]).cPrint(aSw, aHead);
                ((OhSenderPort)this._receivePortArray[i]).printConnection(aSw, str);
            }
            for (i = 0; i < this._numberOfSendPorts; i++)
            {
                ((OhSenderPort)this._sendPortArray[i]).cPrint(aSw, aHead);
                ((OhSenderPort)this._sendPortArray[i]).printConnection(aSw, str);
            }
        }
        /// <summary>
        /// Same listing with fixed indentation: four spaces for ports and eight for their
        /// connections.
        /// </summary>
        public virtual void printConnection(StreamWriter aSw)
        {
            string str0 = "    ", str1 = "        "; int i;
            for (i = 0; i < this._numberOfReceivePorts; i++)
            {
                ((OhSenderPort)this._receivePortArray[i]).cPrint(aSw, str0);
                ((OhSenderPort)this._receivePortArray[i]).printConnection(aSw, str1);
            }
            for (i = 0; i < this._numberOfSendPorts; i++)
            {
                ((OhSenderPort)this._sendPortArray[i]).cPrint(aSw, str0);
                ((OhSenderPort)this._sendPortArray[i]).printConnection(aSw, str1);
            }
        }
        /// <summary>
        /// Same as printConnection(StreamWriter, string), sent to an auto-flushing standard-error
        /// writer.
        /// </summary>
        public virtual void printConnection(string aHead)
        {
            StreamWriter sw = new StreamWriter(
                Console.OpenStandardError(), System.Text.Encoding.Default);
            sw.AutoFlush = true;
            string str = aHead + "    "; int i;
            for (i = 0; i < this._numberOfReceivePorts; i++)
            {
                ((OhSenderPort)this._receivePortArray[i]).cPrint(sw, aHead);
                ((OhSenderPort)this._receivePortArray[i]).printConnection(sw, str);
            }
            for (i = 0; i < this._numberOfSendPorts; i++)
            {
                ((OhSenderPort)this._sendPortArray[i]).cPrint(sw, aHead);
                ((OhSenderPort)this._sendPortArray[i]).printConnection(sw, str);
            }
        }
        /// <summary>
        /// Standard-error form with the default four and eight space indentation.
        /// </summary>
        public virtual void printConnection()
        {
            StreamWriter sw = new StreamWriter(
                Console.OpenStandardError(), System.Text.Encoding.Default);
            sw.AutoFlush = true;
            string str0 = "    ", str1 = "        "; int i;
            for (i = 0; i < this._numberOfReceivePorts; i++)
            {
                ((OhSenderPort)this._receivePortArray[i]).cPrint(sw, str0);
                ((OhSenderPort)this._receivePortArray[i]).printConnection(sw, str1);
            }
            for (i = 0; i < this._numberOfSendPorts; i++)
            {
                ((OhSenderPort)this._sendPortArray[i]).cPrint(sw, str0);
                ((OhSenderPort)this._sendPortArray[i]).printConnection(sw, str1);
            }
        }

        /// <summary>
        /// Writes a "class name number" header line, then a brace-delimited block filled by
        /// saveTerminalState, matching the brace layout that getParameter and getInitialState read.
        /// </summary>
        public virtual void terminalState(StreamWriter aSw)
        {
            aSw.Write(this._className + " "
                + this._objectName + " "
                + this._objectNumber + OhObject.NEWLINE);
            aSw.Write("{" + OhObject.NEWLINE);
            this.saveTerminalState(aSw);
            aSw.Write(OhObject.NEWLINE);
            aSw.Write("}" + OhObject.NEWLINE);
        }

        /// <summary>
        /// Requires a public parameterless constructor on aType; the returned element has only its
        /// class name set, so init and then construct must still be called.
        /// </summary>
        public static OhElement create(Type aType)
        {
            return (OhElement)Activator.CreateInstance(aType);
        }
    }
}
