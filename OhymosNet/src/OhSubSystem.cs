/*
 * Builds and drives a composite simulation element that owns two kinds of children: direct
 * components and numbered sets of iterator members that advance together. construct calls the
 * abstract register steps to collect ports, components and iterators through the shared
 * _objectList, turns each batch into an array, constructs every child and then links ports through
 * the connect overloads. Most lifecycle calls, such as switching, readiness, initial time,
 * parameters and state files, go first to this element, then to components, then to each iterator
 * set in order. work repeats passes until no child reports progress, and it commits an iterator
 * set only after all its members reach the target time and converge.
 */
namespace OhymosNet
{
    using System;
    using System.IO;

    /// <summary>
    /// Subclasses supply the port, component, iterator and connection steps, and construct calls
    /// them in a fixed order.
    /// </summary>
    public abstract class OhSubSystem : OhElement
    {
        // Fields
        internal int _numberOfComponents;
        /// <summary>
        /// Number of iterator sets, fixed by init and never negative; it sizes _numberOfIterators
        /// and bounds the free slots that register(object[]) can fill.
        /// </summary>
        internal int _numberOfIteratorSets;
        /// <summary>
        /// One row per iterator set, holding that set's members; a null row marks a set that
        /// register(object[]) has not filled yet. Rows are allocated by initializeIteratorArray.
        /// </summary>
        internal object[][] _iteratorArray;
        /// <summary>
        /// Member count of each iterator set, -1 until register(object[]) fills the set; every
        /// per-set loop uses it as its bound.
        /// </summary>
        internal int[] _numberOfIterators;
        /// <summary>
        /// Direct child components, built in construct from the objects registerComponents adds;
        /// only the first _numberOfComponents entries are visited.
        /// </summary>
        internal object[] _componentArray;

        // Constructors
        public OhSubSystem()
        {
            // The component count starts at -1 and the array at null; construct replaces both
            // after registerComponents.
            this._componentArray = null;
            this._numberOfComponents = -1;
            this._className = "OhSubSystem";
        }

        /// <summary>
        /// Each constructor first runs the parameterless one, then the matching init overload, so
        /// init overrides in subclasses are reached.
        /// </summary>
        public OhSubSystem(string aObjName, int aObjNum, int aNumOfObjs, int aNumOfItr, string aLine) : this()
        {
            this.init(aObjName, aObjNum, aNumOfObjs, aNumOfItr, aLine);
        }

        public OhSubSystem(string aObjName, int aObjNum, int aNumOfObjs, int aNumOfItr) : this()
        {
            this.init(aObjName, aObjNum, aNumOfObjs, aNumOfItr);
        }

        public OhSubSystem(string aObjName, int aObjNum, int aNumOfObjs, string aLine) : this()
        {
            this.init(aObjName, aObjNum, aNumOfObjs, aLine);
        }

        public OhSubSystem(string aObjName, int aObjNum, int aNumOfObjs) : this()
        {
            this.init(aObjName, aObjNum, aNumOfObjs);
        }

        public OhSubSystem(string aObjName, int aObjNum) : this()
        {
            this.init(aObjName, aObjNum);
        }

        // Methods
        public abstract override void registerReceivePorts();
        public abstract override void registerSendPorts();
        /// <summary>
        /// Called by construct after both port batches; the objects it registers become
        /// _componentArray.
        /// </summary>
        public abstract void registerComponents();
        /// <summary>
        /// Called after initializeIteratorArray and while _objectList still exists; each
        /// register(object[]) call inside it fills one set.
        /// </summary>
        public abstract void registerIterators();
        /// <summary>
        /// connectPorts and connectComponents run only after every child has been constructed,
        /// ports first.
        /// </summary>
        public abstract void connectPorts();
        public abstract void connectComponents();

        /// <summary>
        /// Every init overload ends here. A negative set count is rejected before any state
        /// changes; otherwise the count is stored and the rest goes to the base init together with
        /// the object count and line.
        /// </summary>
        public virtual void init(string aObjName, int aObjNum, int aNumOfObjs, int aNumOfItr, string aLine)
        {
            if (aNumOfItr < 0)
            {
                throw new ArgumentException("Invalid argument for \"_numberOfIteratorSets\"." + OhObject.NEWLINE + this.oPrintString(" > "));
            }
            this._numberOfIteratorSets = aNumOfItr;
            base.init(aObjName, aObjNum, aNumOfObjs, aLine);
        }

        public virtual void init(string aObjName, int aObjNum, int aNumOfObjs, int aNumOfItr)
        {
            this.init(aObjName, aObjNum, aNumOfObjs, aNumOfItr, null);
        }

        /// <summary>
        /// Overloads without an iterator count use zero sets, so such a subsystem has only direct
        /// components.
        /// </summary>
        public override void init(string aObjName, int aObjNum, int aNumOfObjs, string aLine)
        {
            this.init(aObjName, aObjNum, aNumOfObjs, 0, aLine);
        }

        public override void init(string aObjName, int aObjNum, int aNumOfObjs)
        {
            this.init(aObjName, aObjNum, aNumOfObjs, 0, null);
        }

        /// <summary>
        /// This form also passes zero as the object count, like the two-argument form.
        /// </summary>
        public override void init(string aObjName, int aObjNum, string aLine)
        {
            this.init(aObjName, aObjNum, 0, 0, aLine);
        }

        public override void init(string aObjName, int aObjNum)
        {
            this.init(aObjName, aObjNum, 0, 0, null);
        }

        /// <summary>
        /// Allocates 256 rows of length _numberOfIteratorSets, then resets the first
        /// _numberOfIteratorSets rows to null and their counts to -1; register(object[]) treats a
        /// null row as free. construct calls this right before registerIterators.
        /// </summary>
        public virtual void initializeIteratorArray()
        {
            object[][] array = new object[256][];
            for (int index = 0; index < 256; index++)
            {
                array[index] = new object[this._numberOfIteratorSets];
            }
            this._iteratorArray = array;
            this._numberOfIterators = new int[this._numberOfIteratorSets];
            for (int index = 0; index < this._numberOfIteratorSets; index++)
            {
                this._iteratorArray[index] = null;
                this._numberOfIterators[index] = -1;
            }
        }

        /// <summary>
        /// Returns the port's NecessaryTimeFrom only if aRp is, by reference, one of this
        /// subsystem's receive ports; any object not found there gets the current time instead. A
        /// matched port must be an OhSenderPort, or the cast throws.
        /// </summary>
        public virtual IOhTimePointImmutable getNecessaryTimeFrom(object aRp)
        {
            int index = 0;
            int portIndex = -1;
            for (index = 0; index < this._numberOfReceivePorts; index++)
            {
                if (aRp == this._receivePortArray[index])
                {
                    portIndex = index;
                }
            }
            if (portIndex == -1)
            {
                return this._currentTime;
            }
            return ((OhSenderPort)aRp).NecessaryTimeFrom;
        }

        /// <summary>
        /// Same lookup as getNecessaryTimeFrom, but it returns NecessaryTimeTo for a matching
        /// receive port.
        /// </summary>
        public virtual IOhTimePointImmutable getNecessaryTimeTo(object aRp)
        {
            int index = 0;
            int portIndex = -1;
            for (index = 0; index < this._numberOfReceivePorts; index++)
            {
                if (aRp == this._receivePortArray[index])
                {
                    portIndex = index;
                }
            }
            if (portIndex == -1)
            {
                return this._currentTime;
            }
            return ((OhSenderPort)aRp).NecessaryTimeTo;
        }

        /// <summary>
        /// Fills the first free iterator set with the objects in aP. Each object is registered into
        /// _objectList, makeObjectArray turns the list into the set's row and reports the count
        /// back through the one-element array, and the list is then cleared for the next set. With
        /// zero sets, or once every set is filled, it throws OhError.
        /// </summary>
        public virtual void register(object[] aP)
        {
            bool flag = false;
            int index = 0;
            while (index < this._numberOfIteratorSets)
            {
                if (this._iteratorArray[index] == null)
                {
                    flag = true;
                    break;
                }
                index++;
            }
            if (!flag)
            {
                throw new OhError("_iteratorArray is already full. Please check " + OhObject.NEWLINE + "\"_numberOfIteratorSets\"." + OhObject.NEWLINE + this.oPrintString(" > "));
            }
            // Each element must be an OhObject, or the cast throws.
            for (int i = 0; i < aP.Length; i++)
            {
                this.register((OhObject)aP[i]);
            }
            int[] numOfIterators = { this._numberOfIterators[index] };
            this._iteratorArray[index] = this.makeObjectArray(numOfIterators);
            this._numberOfIterators[index] = numOfIterators[0];
            this._objectList.Clear();
        }

        public override void register(OhObject aP)
        {
            base.register(aP);
        }

        /// <summary>
        /// Casts aP to OhObject before passing it and its number to the base register.
        /// </summary>
        public virtual void register(object aP, int aObj)
        {
            base.register((OhObject)aP, aObj);
        }

        /// <summary>
        /// Searches direct components first, then each iterator set in order, and returns the first
        /// match from getFromArray, where null means that array has no match. If nothing matches it
        /// throws, so this method never returns null.
        /// </summary>
        public override OhObject getComponent(string aClassName, string aObjName, int aObjNum)
        {
            OhObject component = this.getFromArray(aClassName, aObjName, aObjNum, this._componentArray, this._numberOfComponents);
            if (component != null)
            {
                return component;
            }
            for (int i = 0; i < this._numberOfIteratorSets; i++)
            {
                component = this.getFromArray(aClassName, aObjName, aObjNum, this._iteratorArray[i], this._numberOfIterators[i]);
                if (component != null)
                {
                    return component;
                }
            }
            throw new OhError("Cannot get component from array." + OhObject.NEWLINE + "\tAsked > " + aClassName + " : " + aObjName + " : " + aObjNum + OhObject.NEWLINE + this.oPrintString(" > "));
        }

        /// <summary>
        /// Same search order as the three-argument form, but it matches only name and number.
        /// </summary>
        public override object getComponent(string aObjName, int aObjNum)
        {
            object component = this.getFromArray(aObjName, aObjNum, this._componentArray, this._numberOfComponents);
            if (component != null)
            {
                return component;
            }
            for (int i = 0; i < this._numberOfIteratorSets; i++)
            {
                component = this.getFromArray(aObjName, aObjNum, this._iteratorArray[i], this._numberOfIterators[i]);
                if (component != null)
                {
                    return component;
                }
            }
            throw new OhError("Cannot get component from array." + OhObject.NEWLINE + "\tAsked > " + aObjName + " : " + aObjNum + OhObject.NEWLINE + this.oPrintString(" > "));
        }

        /// <summary>
        /// Each connect overload links both ends: the receiver records its sender and the sender
        /// adds the receiver to its list. Here aMyP is the sender and the receive port is looked up
        /// on aElement by class, name and number; a missing port throws OhError before either side
        /// changes.
        /// </summary>
        public virtual void connect(OhPort aMyP, OhElement aElement, string aRpClassName, string aRpName, int aRpNum)
        {
            OhPort receiver = (OhPort)aElement.getReceivePort(aRpClassName, aRpName, aRpNum);
            if (receiver == null)
            {
                throw new OhError("Cannot connect ports. Cannot get '_receivePort' to connect." + OhObject.NEWLINE + this.oPrintString("\t"));
            }
            receiver.setSender(aMyP);
            aMyP.registerReceiver(receiver);
        }

        /// <summary>
        /// Links a send port of aS to a receive port of aR. Both ports are looked up before any
        /// link is made, so a failed lookup leaves both ports untouched.
        /// </summary>
        public virtual void connect(OhElement aS, string aSpClassName, string aSpName, int aSpNum, OhElement aR, string aRpClassName, string aRpName, int aRpNum)
        {
            OhPort sender = (OhPort)aS.getSendPort(aSpClassName, aSpName, aSpNum);
            if (sender == null)
            {
                throw new OhError("Cannot get '_sendPort' to connect." + OhObject.NEWLINE + this.oPrintString(" > "));
            }
            OhPort receiver = (OhPort)aR.getReceivePort(aRpClassName, aRpName, aRpNum);
            if (receiver == null)
            {
                throw new OhError("Cannot get '_receivePort' to connect." + OhObject.NEWLINE + this.oPrintString(" > "));
            }
            receiver.setSender(sender);
            sender.registerReceiver(receiver);
        }

        /// <summary>
        /// Feeds one of this subsystem's own ports from a send port of aS.
        /// </summary>
        public virtual void connect(OhElement aS, string aSpClassName, string aSpName, int aSpNum, OhPort aMyP)
        {
            OhPort sender = (OhPort)aS.getSendPort(aSpClassName, aSpName, aSpNum);
            if (sender == null)
            {
                throw new OhError("Cannot connect ports. Cannot get '_sendPort' to connect." + OhObject.NEWLINE + this.oPrintString(" > "));
            }
            aMyP.setSender(sender);
            sender.registerReceiver(aMyP);
        }

        /// <summary>
        /// The name-and-number overloads work like the three above, but without a class name.
        /// </summary>
        public virtual void connect(OhPort aMyP, OhElement aR, string aRpName, int aRpNum)
        {
            OhPort receiver = (OhPort)aR.getReceivePort(aRpName, aRpNum);
            if (receiver == null)
            {
                throw new OhError("Cannot connect ports. Cannot get '_receivePort' to connect." + OhObject.NEWLINE + this.oPrintString(" > "));
            }
            receiver.setSender(aMyP);
            aMyP.registerReceiver(receiver);
        }

        public virtual void connect(OhElement aS, string aSpName, int aSpNum, OhElement aR, string aRpName, int aRpNum)
        {
            OhPort sender = (OhPort)aS.getSendPort(aSpName, aSpNum);
            if (sender == null)
            {
                throw new OhError("Cannot connect ports. Cannot get '_sendPort' to connect." + OhObject.NEWLINE + this.oPrintString(" > "));
            }
            OhPort receiver = (OhPort)aR.getReceivePort(aRpName, aRpNum);
            if (receiver == null)
            {
                throw new OhError("Cannot connect ports. Cannot get '_receivePort' to connect." + OhObject.NEWLINE + this.oPrintString(" > "));
            }
            receiver.setSender(sender);
            sender.registerReceiver(receiver);
        }

        public virtual void connect(OhElement aS, string aSpName, int aSpNum, OhPort aMyP)
        {
            OhPort sender = (OhPort)aS.getSendPort(aSpName, aSpNum);
            if (sender == null)
            {
                throw new OhError("Cannot connect ports. Cannot get '_sendPort' to connect." + this.oPrintString(" > "));
            }
            aMyP.setSender(sender);
            sender.registerReceiver(aMyP);
        }

        /// <summary>
        /// Links two ports directly with no lookup, so neither argument is checked.
        /// </summary>
        public virtual void connect(OhPort aMySp, OhPort aMyRp)
        {
            aMyRp.setSender(aMySp);
            aMySp.registerReceiver(aMyRp);
        }

        /// <summary>
        /// Build order is fixed. Receive ports, send ports and components are each registered into
        /// _objectList and turned into an array with its count, and the list is cleared so the next
        /// batch starts empty. Iterator rows must be allocated before registerIterators, because
        /// register(object[]) searches them for a free slot. The list is dropped once registration
        /// ends.
        /// </summary>
        public override void construct()
        {
            this._objectList = new OhLinkedList();
            this.registerReceivePorts();
            int[] receiveCount = new int[] { this._numberOfReceivePorts };
            this._receivePortArray = this.makeObjectArray(receiveCount);
            this._numberOfReceivePorts = receiveCount[0];
            this._objectList.Clear();
            this.registerSendPorts();
            int[] sendCount = new int[] { this._numberOfSendPorts };
            this._sendPortArray = this.makeObjectArray(sendCount);
            this._numberOfSendPorts = sendCount[0];
            this._objectList.Clear();
            this.registerComponents();
            int[] componentCount = new int[] { this._numberOfComponents };
            this._componentArray = this.makeObjectArray(componentCount);
            this._numberOfComponents = componentCount[0];
            this._objectList.Clear();
            this.initializeIteratorArray();
            this.registerIterators();
            this._objectList = null;
            // Children are constructed before connectPorts and connectComponents, so any ports
            // they build in their own construct exist when the connect lookups run.
            for (int i = 0; i < this._numberOfComponents; i++)
            {
                ((OhElement)this._componentArray[i]).construct();
            }
            for (int set = 0; set < this._numberOfIteratorSets; set++)
            {
                for (int i = 0; i < this._numberOfIterators[set]; i++)
                {
                    ((OhElement)this._iteratorArray[set][i]).construct();
                }
            }
            this.connectPorts();
            this.connectComponents();
        }

        /// <summary>
        /// Switches itself, then every component, then every member of each iterator set.
        /// </summary>
        public override void doSwitch()
        {
            base.doSwitch();
            for (int i = 0; i < this._numberOfComponents; i++)
            {
                ((OhElement)this._componentArray[i]).doSwitch();
            }
            for (int set = 0; set < this._numberOfIteratorSets; set++)
            {
                for (int i = 0; i < this._numberOfIterators[set]; i++)
                {
                    ((OhElement)this._iteratorArray[set][i]).doSwitch();
                }
            }
        }

        /// <summary>
        /// Never returns false. It throws if this element's own check fails; otherwise it asks
        /// every child without stopping at the first failure, and throws if any child was not
        /// ready.
        /// </summary>
        public override bool areYouReady()
        {
            if (!base.areYouReady())
            {
                throw new OhError(this.oPrintString(" > "));
            }
            bool flag = true;
            for (int i = 0; i < this._numberOfComponents; i++)
            {
                if (!((OhElement)this._componentArray[i]).areYouReady())
                {
                    flag = false;
                }
            }
            for (int set = 0; set < this._numberOfIteratorSets; set++)
            {
                for (int i = 0; i < this._numberOfIterators[set]; i++)
                {
                    if (!((OhElement)this._iteratorArray[set][i]).areYouReady())
                    {
                        flag = false;
                    }
                }
            }
            if (!flag)
            {
                throw new OhError("These 'components' are not ready." + OhObject.NEWLINE + this.oPrintString(" > "));
            }
            return flag;
        }

        /// <summary>
        /// Clears its own data string, then each child's, in the usual component-then-iterator
        /// order.
        /// </summary>
        public override void clearDataString()
        {
            base.clearDataString();
            for (int i = 0; i < this._numberOfComponents; i++)
            {
                ((OhElement)this._componentArray[i]).clearDataString();
            }
            for (int set = 0; set < this._numberOfIteratorSets; set++)
            {
                for (int i = 0; i < this._numberOfIterators[set]; i++)
                {
                    ((OhElement)this._iteratorArray[set][i]).clearDataString();
                }
            }
        }

        /// <summary>
        /// Empty hook that getParameter calls before reading the child block; a subclass can read
        /// its own parameters here.
        /// </summary>
        public override void setParameter(OhStreamReader aSr)
        {
        }

        /// <summary>
        /// Reads a block made of '{', then header lines each followed by that child's parameters,
        /// then a line starting with '}'. Each header picks a child by its token count: one token
        /// is a name with number 0, two are name and number, three are class, name and number. For
        /// example "Pump 2" calls getComponent("Pump", 2), and that child then reads its own
        /// parameters from the same stream.
        /// </summary>
        public override void getParameter(OhStreamReader aSr)
        {
            this.setParameter(aSr);
            try
            {
                if (aSr.skipWhites() == -1)
                {
                    throw new OhError("Parameter file error.");
                }
                if ((char)aSr.Read() != '{')
                {
                    throw new OhError("{ should come first" + OhObject.NEWLINE + this.oPrintString(" > "));
                }
                // Discards the rest of the line that holds the opening brace.
                aSr.ReadLine();
                string line = null;
                string className = "";
                string objectName = "";
                int objectNumber = 0;
                object component = null;
                while (true)
                {
                    if (aSr.skipWhites() == -1)
                    {
                        throw new OhError("Parameter file error.");
                    }
                    line = aSr.ReadLine();
                    // Only the first character is checked, so anything after the closing brace on
                    // that line is ignored.
                    if (line.Substring(0, 1).Equals("}"))
                    {
                        break;
                    }
                    // Tokens are counted with one tokenizer and read with a second, because
                    // counting uses up the first.
                    Tokenizer counter = new Tokenizer(line);
                    int tokenCount = 0;
                    while (counter.HasMoreTokens())
                    {
                        counter.NextToken();
                        tokenCount++;
                    }
                    Tokenizer tokenizer = new Tokenizer(line);
                    if (tokenCount == 1)
                    {
                        objectName = tokenizer.NextToken();
                        component = this.getComponent(objectName, 0);
                    }
                    else if (tokenCount == 2)
                    {
                        objectName = tokenizer.NextToken();
                        // A non-numeric number makes int.Parse throw FormatException, which the
                        // IOException handler below does not catch.
                        objectNumber = int.Parse(tokenizer.NextToken());
                        component = this.getComponent(objectName, objectNumber);
                    }
                    else if (tokenCount == 3)
                    {
                        className = tokenizer.NextToken();
                        objectName = tokenizer.NextToken();
                        objectNumber = int.Parse(tokenizer.NextToken());
                        component = this.getComponent(className, objectName, objectNumber);
                    }
                    else
                    {
                        // Any header with no tokens or more than three tokens ends reading with
                        // OhError.
                        throw new OhError(this.oPrintString("    "));
                    }
                    ((OhElement)component).getParameter(aSr);
                }
            }
            catch (IOException)
            {
                throw new OhError("Error in parameter line." + OhObject.NEWLINE + this.oPrintString("\t"));
            }
        }

        /// <summary>
        /// Passes the same time point to itself and to every child.
        /// </summary>
        public override void initialTime(OhTimePoint aInitTime)
        {
            base.initialTime(aInitTime);
            for (int i = 0; i < this._numberOfComponents; i++)
            {
                ((OhElement)this._componentArray[i]).initialTime(aInitTime);
            }
            for (int set = 0; set < this._numberOfIteratorSets; set++)
            {
                for (int i = 0; i < this._numberOfIterators[set]; i++)
                {
                    ((OhElement)this._iteratorArray[set][i]).initialTime(aInitTime);
                }
            }
        }

        /// <summary>
        /// Reads three words, year, seconds and fraction, into a new current time, and turns read
        /// or number-format errors into OhError. A year of zero or less leaves _currentTime as it
        /// was, so "0 0 0" keeps the existing time.
        /// </summary>
        public override void setInitialState(OhStreamReader aBr)
        {
            int year = 0;
            long tsec = 0L;
            double fraction = 0d;
            try
            {
                aBr.skipWhites();
                year = int.Parse(aBr.readWord());
                tsec = long.Parse(aBr.readWord());
                fraction = double.Parse(aBr.readWord());
            }
            catch (IOException)
            {
                throw new OhError("Error in setInitialState()." + OhObject.NEWLINE + this.oPrintString("\t"));
            }
            catch (FormatException)
            {
                throw new OhError("Error in setInitialState()." + OhObject.NEWLINE + this.oPrintString("\t"));
            }
            if (year > 0)
            {
                this._currentTime = new OhTimePoint(year, tsec, fraction);
            }
        }

        /// <summary>
        /// Reads its own time words, then a '{' block of child headers in the same form as
        /// getParameter, and each child reads its initial state from the same stream. This matches
        /// what terminalState writes: the parent reads a child's three-token header line, and that
        /// child's getInitialState then reads its own time words and block.
        /// </summary>
        public override void getInitialState(OhStreamReader aBr)
        {
            this.setInitialState(aBr);
            try
            {
                if (aBr.skipWhites() == -1)
                {
                    throw new OhError("Initial file error in \"OhSubSystem\".");
                }
                char first = (char)aBr.Read();
                if (first != '{')
                {
                    throw new OhError("{ should come first, but " + first + OhObject.NEWLINE + this.oPrintString(" > "));
                }
                aBr.ReadLine();
                string line = null;
                string className = "";
                string objectName = "";
                int objectNumber = 0;
                object component = null;
                while (true)
                {
                    if (aBr.skipWhites() == -1)
                    {
                        throw new OhError("Parameter file error.");
                    }
                    line = aBr.ReadLine();
                    if (line.Substring(0, 1).Equals("}"))
                    {
                        break;
                    }
                    Tokenizer counter = new Tokenizer(line);
                    int tokenCount = 0;
                    while (counter.HasMoreTokens())
                    {
                        counter.NextToken();
                        tokenCount++;
                    }
                    Tokenizer tokenizer = new Tokenizer(line);
                    if (tokenCount == 1)
                    {
                        objectName = tokenizer.NextToken();
                        component = this.getComponent(objectName, 0);
                    }
                    else if (tokenCount == 2)
                    {
                        objectName = tokenizer.NextToken();
                        objectNumber = int.Parse(tokenizer.NextToken());
                        component = this.getComponent(objectName, objectNumber);
                    }
                    else if (tokenCount == 3)
                    {
                        className = tokenizer.NextToken();
                        objectName = tokenizer.NextToken();
                        objectNumber = int.Parse(tokenizer.NextToken());
                        component = this.getComponent(className, objectName, objectNumber);
                    }
                    else
                    {
                        throw new OhError(this.oPrintString("    "));
                    }
                    ((OhElement)component).getInitialState(aBr);
                }
            }
            catch (IOException)
            {
                throw new OhError("Error in initial state line." + OhObject.NEWLINE + this.oPrintString("\t"));
            }
        }

        public override void saveTerminalState(StreamWriter aPw)
        {
            if (aPw != null)
            {
                // Year, seconds and fraction, the three words setInitialState reads.
                aPw.Write(this._currentTime.Year + " " + this._currentTime.Tsec + " " + this._currentTime.Frac);
            }
        }

        /// <summary>
        /// Writes the header line, the time words, then the children inside braces. Components
        /// after the first, and every iterator member, get a newline before them.
        /// </summary>
        public override void terminalState(StreamWriter aPw)
        {
            if (aPw != null)
            {
                aPw.Write(this._className + " " + this._objectName + " " + this._objectNumber + OhObject.NEWLINE);
                this.saveTerminalState(aPw);
                aPw.Write(OhObject.NEWLINE);
                aPw.Write("{" + OhObject.NEWLINE);
                for (int i = 0; i < this._numberOfComponents; i++)
                {
                    if (i > 0)
                    {
                        aPw.Write(OhObject.NEWLINE);
                    }
                    ((OhElement)this._componentArray[i]).terminalState(aPw);
                }
                for (int set = 0; set < this._numberOfIteratorSets; set++)
                {
                    for (int i = 0; i < this._numberOfIterators[set]; i++)
                    {
                        aPw.Write(OhObject.NEWLINE);
                        ((OhElement)this._iteratorArray[set][i]).terminalState(aPw);
                    }
                }
                aPw.Write("}" + OhObject.NEWLINE);
            }
        }

        /// <summary>
        /// Runs its own shareInfo until it succeeds once, then always recurses into every child.
        /// The result combines them all: E_DONE if anything completed on this call, else E_ALREADY
        /// if nothing is still pending, else E_UNDONE. For example, one child at E_ALREADY and
        /// another at E_UNDONE gives E_UNDONE; any E_DONE makes the result E_DONE.
        /// </summary>
        public override OperationFlag doShareInfo()
        {
            OperationFlag result;
            bool done = false;
            bool already = true;
            // _shareInfoDoneP stops shareInfo from running again after it has succeeded.
            if (!this._shareInfoDoneP)
            {
                if (this.shareInfo())
                {
                    this._shareInfoDoneP = true;
                    done = true;
                }
                else already = false;
            }
            for (int i = 0; i < this._numberOfComponents; i++)
            {
                result = ((OhElement)this._componentArray[i]).doShareInfo();
                if (result == OperationFlag.E_DONE) done = true;
                if (result == OperationFlag.E_UNDONE) already = false;
            }
            for (int set = 0; set < this._numberOfIteratorSets; set++)
            {
                for (int i = 0; i < this._numberOfIterators[set]; i++)
                {
                    result = ((OhElement)this._iteratorArray[set][i]).doShareInfo();
                    if (result == OperationFlag.E_DONE) done = true;
                    if (result == OperationFlag.E_UNDONE) already = false;
                }
            }
            if (done)
            {
                return OperationFlag.E_DONE;
            }
            if (already)
            {
                return OperationFlag.E_ALREADY;
            }
            return OperationFlag.E_UNDONE;
        }

        /// <summary>
        /// Writes a braced block of every child's send-port stock, but only when there is at least
        /// one direct component; otherwise nothing is written, not even for iterator members.
        /// </summary>
        public override void saveSendPortStock(StreamWriter aPw)
        {
            if (aPw != null && this._numberOfComponents > 0)
            {
                aPw.Write(this._className + " " + this._objectName + " " + this._objectNumber + OhObject.NEWLINE);
                aPw.Write("{" + OhObject.NEWLINE);
                for (int i = 0; i < this._numberOfComponents; i++)
                {
                    ((OhElement)this._componentArray[i]).saveSendPortStock(aPw);
                }
                for (int set = 0; set < this._numberOfIteratorSets; set++)
                {
                    for (int i = 0; i < this._numberOfIterators[set]; i++)
                    {
                        ((OhElement)this._iteratorArray[set][i]).saveSendPortStock(aPw);
                    }
                }
                aPw.Write("}" + OhObject.NEWLINE);
            }
        }

        /// <summary>
        /// Prints direct components and then each iterator set, all under the same label.
        /// </summary>
        public virtual void printComponents(StreamWriter aPw, string aHead)
        {
            this.printObjects(aPw, aHead, "Components :", this._componentArray, this._numberOfComponents);
            for (int i = 0; i < this._numberOfIteratorSets; i++)
            {
                this.printObjects(aPw, aHead, "Components :", this._iteratorArray[i], this._numberOfIterators[i]);
            }
        }

        /// <summary>
        /// Same as the overload above, with a four-space head.
        /// </summary>
        public virtual void printComponents(StreamWriter aPw)
        {
            this.printObjects(aPw, "    ", "Components :", this._componentArray, this._numberOfComponents);
            for (int i = 0; i < this._numberOfIteratorSets; i++)
            {
                this.printObjects(aPw, "    ", "Components :", this._iteratorArray[i], this._numberOfIterators[i]);
            }
        }

        /// <summary>
        /// Neutral defaults: initial output and initial work report success, the subsystem can
        /// always calculate, its own time step is zero, and calculate succeeds; the children do
        /// their work through work.
        /// </summary>
        public override bool initialOutput()
        {
            return true;
        }

        public override bool initialWork()
        {
            return true;
        }

        /// <summary>
        /// Runs initialWork until it succeeds once, tracked by _initialWorkDoneP, then recurses
        /// into every child and combines their flags: any E_DONE wins, and any E_UNDONE from a
        /// child rules out E_ALREADY.
        /// </summary>
        public override OperationFlag doInitialWork()
        {
            OperationFlag result;
            bool done = false;
            bool already = true;
            if (!this._initialWorkDoneP)
            {
                if (this.initialWork())
                {
                    this._initialWorkDoneP = true;
                    done = true;
                }
            }
            for (int i = 0; i < this._numberOfComponents; i++)
            {
                result = ((OhElement)this._componentArray[i]).doInitialWork();
                if (result == OperationFlag.E_DONE) done = true;
                if (result == OperationFlag.E_UNDONE) already = false;
            }
            for (int set = 0; set < this._numberOfIteratorSets; set++)
            {
                for (int i = 0; i < this._numberOfIterators[set]; i++)
                {
                    result = ((OhElement)this._iteratorArray[set][i]).doInitialWork();
                    if (result == OperationFlag.E_DONE) done = true;
                    if (result == OperationFlag.E_UNDONE) already = false;
                }
            }
            if (done)
            {
                return OperationFlag.E_DONE;
            }
            if (already)
            {
                return OperationFlag.E_ALREADY;
            }
            return OperationFlag.E_UNDONE;
        }

        public override bool canYouCalculate()
        {
            return true;
        }

        public override OhTime calculateTimeStep()
        {
            return new OhTime(0L, 0d);
        }

        public override bool calculate()
        {
            return true;
        }

        /// <summary>
        /// True only when every member of set aNum has reached its target time. All members are
        /// asked, and a set with no members gives true.
        /// </summary>
        public virtual bool hasReachedTargetTime(int aNum)
        {
            bool flag = true;
            for (int i = 0; i < this._numberOfIterators[aNum]; i++)
            {
                if (!((OhElement)this._iteratorArray[aNum][i]).hasReachedTargetTime())
                {
                    flag = false;
                }
            }
            return flag;
        }

        /// <summary>
        /// The same all-members test, applied to convergence.
        /// </summary>
        public virtual bool hasConverged(int aNum)
        {
            bool flag = true;
            for (int i = 0; i < this._numberOfIterators[aNum]; i++)
            {
                if (!((OhElement)this._iteratorArray[aNum][i]).hasConverged())
                {
                    flag = false;
                }
            }
            return flag;
        }

        /// <summary>
        /// Sets the current time to the earliest of each component's current time and each iterator
        /// set's fixed time. Each candidate is copied into a new time point, so the stored value is
        /// not the child's own object. An earliest time before the current one throws, so time
        /// never moves backward; with no children, OhTimePointMax becomes the current time.
        /// </summary>
        public override void renewCurrentTime()
        {
            OhTimePoint earliest = OhTimePoint.OhTimePointMax;
            OhTimePoint time = null;
            for (int i = 0; i < this._numberOfComponents; i++)
            {
                time = ((OhElement)this._componentArray[i]).CurrentTime;
                if (time.CompareTo(earliest) < 0)
                {
                    OhTimePoint copy = new OhTimePoint();
                    copy.copy(time);
                    earliest = copy;
                }
            }
            for (int set = 0; set < this._numberOfIteratorSets; set++)
            {
                // Only member 0 is read for the set's fixed time, so each set needs at least one
                // member here.
                time = ((OhElement)this._iteratorArray[set][0]).FixedTime;
                if (time.CompareTo(earliest) < 0)
                {
                    OhTimePoint copy = new OhTimePoint();
                    copy.copy(time);
                    earliest = copy;
                }
            }
            if (earliest.CompareTo(this._currentTime) < 0)
            {
                throw new OhError("error" + OhObject.NEWLINE + "\tPut back _currentTime from " + this._currentTime + " to " + earliest + OhObject.NEWLINE + this.oPrintString(" > "));
            }
            this._currentTime = earliest;
        }

        /// <summary>
        /// Rewinds every member of set aNum; work uses this when a set reaches its target without
        /// converging.
        /// </summary>
        public virtual void rewindCurrentTime(int aNum)
        {
            for (int i = 0; i < this._numberOfIterators[aNum]; i++)
            {
                ((OhElement)this._iteratorArray[aNum][i]).rewindCurrentTime();
            }
        }

        /// <summary>
        /// Flushes every member of set aNum; work calls this before renewing the fixed and target
        /// times of a converged set.
        /// </summary>
        public virtual void flushData(int aNum)
        {
            for (int i = 0; i < this._numberOfIterators[aNum]; i++)
            {
                ((OhElement)this._iteratorArray[aNum][i]).flushData();
            }
        }

        public virtual void renewFixedTime(int aNum)
        {
            for (int i = 0; i < this._numberOfIterators[aNum]; i++)
            {
                ((OhElement)this._iteratorArray[aNum][i]).renewFixedTime();
            }
        }

        /// <summary>
        /// Gives every member of set aNum the same step, so the set advances together.
        /// </summary>
        public virtual void renewTargetTime(int aNum, IOhTimeImmutable aItrs)
        {
            for (int i = 0; i < this._numberOfIterators[aNum]; i++)
            {
                ((OhElement)this._iteratorArray[aNum][i]).renewTargetTime(aItrs);
            }
        }

        /// <summary>
        /// Each iterator set starts with the smallest step its members ask for; components then set
        /// their own target times.
        /// </summary>
        public override void initializeTargetTime()
        {
            for (int set = 0; set < this._numberOfIteratorSets; set++)
            {
                this.renewTargetTime(set, this.calculateIterationStep(set));
            }
            for (int i = 0; i < this._numberOfComponents; i++)
            {
                ((OhElement)this._componentArray[i]).initializeTargetTime();
            }
        }

        /// <summary>
        /// Returns the smallest member step, compared as doubles, starting from long.MaxValue
        /// seconds; members asking for 10 and 5 seconds give 5. A set with no members returns that
        /// starting maximum. Values are copied into the local time, so the result is a new object.
        /// </summary>
        public virtual OhTime calculateIterationStep(int aNum)
        {
            OhTime time = new OhTime(0x7fffffffffffffffL, 0.0);
            OhTime time2 = null;
            for (int i = 0; i < this._numberOfIterators[aNum]; i++)
            {
                time2 = ((OhElement)this._iteratorArray[aNum][i]).calculateIterationStep();
                if (time2.toDouble() < time.toDouble())
                {
                    time.copy(time2);
                }
            }
            return time;
        }

        /// <summary>
        /// Repeats passes until a pass sees no child report progress. If nothing worked at all it
        /// returns false and leaves the current time alone; otherwise it renews the current time
        /// from the children and returns true.
        /// </summary>
        public override bool work()
        {
            bool worked = false;
            bool repeat = false;
            bool repeatIteration = false;
            // Failed convergence attempts per set; the counts persist across passes within this
            // call and reset when the set converges.
            int[] retries = new int[this._numberOfIteratorSets];
            do
            {
                repeat = false;
                int index;
                for (index = 0; index < this._numberOfComponents; index++)
                {
                    // The first component that works stops this loop, and the loop below calls
                    // each remaining component once, so every component is called exactly once per
                    // pass. With components A, B and C where B works, A and B are called here and
                    // C below.
                    if (((OhElement)this._componentArray[index]).work())
                    {
                        worked = repeat = true;
                        break;
                    }
                }
                while (++index < this._numberOfComponents)
                {
                    ((OhElement)this._componentArray[index]).work();
                }
                for (int set = 0; set < this._numberOfIteratorSets; set++)
                {
                    // Each set is run until it stops moving: passes repeat while any member
                    // reports progress, with the same first-worker split as for components.
                    do
                    {
                        repeatIteration = false;
                        int i;
                        for (i = 0; i < this._numberOfIterators[set]; i++)
                        {
                            if (((OhElement)this._iteratorArray[set][i]).work())
                            {
                                worked = repeat = repeatIteration = true;
                                break;
                            }
                        }
                        while (++i < this._numberOfIterators[set])
                        {
                            ((OhElement)this._iteratorArray[set][i]).work();
                        }
                    }
                    while (repeatIteration);
                    // When every member is at its target time, a converged set commits: its data
                    // is flushed, its fixed time renewed, and a new target taken from the smallest
                    // member step. A set that has not converged is rewound to try again.
                    if (this.hasReachedTargetTime(set))
                    {
                        if (this.hasConverged(set))
                        {
                            this.flushData(set);
                            this.renewFixedTime(set);
                            this.renewTargetTime(set, this.calculateIterationStep(set));
                            retries[set] = 0;
                        }
                        else
                        {
                            this.rewindCurrentTime(set);
                            // After 1000 consecutive failed attempts for one set within this call,
                            // the calculation throws.
                            if (++retries[set] >= 1000)
                            {
                                throw new OhError("Iterative calculation cannot converge" + OhObject.NEWLINE + "tin group [" + set + "]." + OhObject.NEWLINE + this.oPrintString(" > "));
                            }
                        }
                    }
                }
            }
            while (repeat);
            if (!worked)
            {
                return false;
            }
            this.renewCurrentTime();
            return true;
        }
    }
}
