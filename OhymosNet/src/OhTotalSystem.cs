/*
 * Top-level simulation driver. Users supply the abstract hooks that register ports and components,
 * and this class loads data, parameter, initial-state and send-port files into the element tree,
 * runs the interactive time loop, and writes the terminal state and send-port stock. Parameter and
 * initial-state files are matched against this object by a header line and then handed to
 * base-class readers. Send-port files use a nested brace format that writeSendPortStock writes and
 * deliverDataString parses. doShareInfo and initialWork repeat passes over every element until
 * none makes progress. work() then prompts through OhInterface for a time step and a medium-term
 * increment, and a null reply to any prompt ends the run with an OhError.
 */
using System;
using System.IO;

namespace OhymosNet {
	public abstract class OhTotalSystem : OhSubSystem {
		/// <summary>
		/// Starts at the minimum time point. At the start of each work() round it is set to the
		/// current time plus the keyed time step.
		/// </summary>
		protected internal OhTimePoint _terminalTime;       // Stop time of OhymosNet.
		/// <summary>
		/// Stays null until work() copies the current time into it. Each pass of the iteration loop
		/// then advances it by the keyed increment.
		/// </summary>
		internal OhTimePoint _mediumTermTargetTime = null;  // "Medium term target time"
		/// <summary>
		/// Text placed before the time-step prompt in calculateTimeStep. It grows through
		/// addNewestDataTime.
		/// </summary>
		internal string _newestDataTimeCol;

		/// <summary>
		/// Total-system send ports are its inputs: registerSendPorts forwards here, and inputData
		/// and canYouInputDataTime treat send ports as OhInputPort.
		/// </summary>
		public abstract void registerInputPorts();          // for users 
		/// <summary>
		/// Receive ports are the outputs: registerReceivePorts forwards here, and outputData treats
		/// receive ports as OhOutputPort.
		/// </summary>
		public abstract void registerOutputPorts();         // for users 
		public abstract override void registerComponents(); // for users 
		public abstract override void registerIterators();   // for users 
		public abstract override void connectPorts();        // for users 
		public abstract override void connectComponents();   // for users 

		public virtual string NewestDataTimeCol {
			get {
				return _newestDataTimeCol;
			}
		}
		public override OhTimePoint TerminalTime {
			get {
				return _terminalTime;
			}
		}
		public override OhTimePoint MediumTermTargetTime {
			get {
				return _mediumTermTargetTime;
			}
		}
		/// <summary>
		/// Each overload passes 0 as the third base argument and null as the last. Overloads
		/// without a name use "OhTotalSystem", and those without counts pass 0.
		/// </summary>
		public override void init(string aObjName, int aObjNum, int aNumOfItr) {
			base.init(aObjName, aObjNum, 0, aNumOfItr, null);
		}
		public virtual void init(string aObjName) {
			base.init(aObjName, 0, 0, 0, null);
		}
		public virtual void init(int aObjNum, int aNumOfItr) {
			base.init("OhTotalSystem", aObjNum, 0, aNumOfItr, null);
		}
		public virtual void init() {
			base.init("OhTotalSystem", 0, 0, 0, null);
		}
		public OhTotalSystem() {
			_terminalTime = OhTimePoint.OhTimePointMin; // [OhTimePoint]
			_newestDataTimeCol = "";
			_className = "OhTotalSystem";
		}
		public virtual void addNewestDataTime(string aStr) {
			// Appends with no separator, and nothing here resets the field, so repeated calls keep
			// lengthening the prompt prefix shown by calculateTimeStep.
			_newestDataTimeCol = _newestDataTimeCol + aStr;
		}
		// TimeControl Option
		public virtual void setOhymosNetOption() {
			// Builds a prompt that shows the present selection, offered with a default reply of
			// "1".
			StringWriter sw = new StringWriter();
			sw.Write("# Key in simulation option."
				+ OhObject.NEWLINE);
			sw.Write("# TimeControlOption"
				+ OhObject.NEWLINE);
			if(OhOption.Default.TimeControlOption ==
				TimeControl.GO_BEYOND_TERMINAL_TIME) {
				sw.Write(
					"#   current selection: GO_BEYOND_TERMINAL_TIME" + OhObject.NEWLINE);
			} else if(OhOption.Default.TimeControlOption == 
				TimeControl.DO_NOT_GO_BEYOND_TERMINAL_TIME) {
				sw.Write(
					"#   current selection: DO_NOT_GO_BEYOND_TERMINAL_TIME" + OhObject.NEWLINE);
			}
			sw.Write("#   select 1 or 2" + OhObject.NEWLINE);
			sw.Write("    1. GO_BEYOND_TERMINAL_TIME (Default)" 
				+ OhObject.NEWLINE);
			sw.Write("    2. DO_NOT_GO_BEYOND_TERMINAL_TIME" 
				+ OhObject.NEWLINE);
			string defaultStr = sw.ToString();
			sw.Close();

			// A null reply means the user quit, and it is turned into an OhError.
			string replyStr = OhInterface.getReply(defaultStr, "1");
			if(replyStr == null) throw new OhError("Quit");

			StringReader sr = new StringReader(replyStr);
			try {
				// Only the first character is read. '2' selects DO_NOT_GO_BEYOND_TERMINAL_TIME;
				// anything else, including an empty reply where Read returns -1, selects
				// GO_BEYOND_TERMINAL_TIME. A reply of "21" still picks option 2.
				int i = sr.Read();
				switch(i) {
					case '1':
						OhOption.Default.TimeControlOption
						= TimeControl.GO_BEYOND_TERMINAL_TIME;
						break;
					case '2':
						OhOption.Default.TimeControlOption
						= TimeControl.DO_NOT_GO_BEYOND_TERMINAL_TIME;
						break;
					default:
						OhOption.Default.TimeControlOption
						= TimeControl.GO_BEYOND_TERMINAL_TIME;
						break;
				}
			} catch(IOException e) {
				OhError.WriteStackTrace(e, System.Console.Error);
			}
		}
		public override void registerSendPorts() {
			// Send ports of the total system are registered through the user's input-port hook.
			registerInputPorts();
		}
		public override void registerReceivePorts() {
			// Receive ports come from the user's output-port hook.
			registerOutputPorts();
		}
		/// <summary>
		/// Reads the words of one data block after its opening '(' up to a word that is exactly
		/// ")", and joins them with a space after each. For example, the words "(1.5)", "(2)", ")"
		/// give "1.5 2 ". A word not starting with '(' ends the process with exit code 1, and so
		/// does end of input between words. An IOException is printed and null is returned.
		/// </summary>
		public virtual string makeDataString(OhStreamReader aSr) {
			string ret = null;

			string[] data = new string[1024];
			int dataIdx = 0;
			int i = 0;
			try {
				// The assignment reads the next word, and the loop stops when that word is exactly
				// ")". dataIdx is not advanced for the terminator, so it never reaches the result.
				while(!(data[dataIdx] = aSr.readWord()).Equals(")")) {
					if(!data[dataIdx].StartsWith("(")) {
						Console.Error.WriteLine("Data file format error.");
						Environment.Exit(1);
					}

					// remove '(' from data[ii]
					int lastIdx = data[dataIdx].Length;
					// Keeps the characters between the first and the last, so "(12)" becomes "12".
					data[dataIdx] = data[dataIdx].Substring(1,
						(lastIdx - 1 - 1));

					// skipWhites returning -1 means input ended before the closing word.
					if(aSr.skipWhites() == -1) {
						Console.Error.WriteLine("Data file format error.");
						Environment.Exit(1);
					}
					dataIdx++;
				}
				// convert string array "data" to string "ret"
				System.Text.StringBuilder ret2 = new System.Text.StringBuilder();
				// Every word is followed by a space, so the result ends with a trailing space.
				// With no words the result is empty.
				for(i = 0; i < dataIdx; i++) {
					ret2.Append(data[i]);
					ret2.Append(" ");
				}
				ret = ret2.ToString();
			} catch(IOException e) {
				OhError.WriteStackTrace(e, System.Console.Error);
			}
			return ret;
		}
		/// <summary>
		/// Walks a nested data file and hands each parenthesised data block to the element picked
		/// by the latest header. A header is an object name, an element name and an optional
		/// number. '{' opens the children of the last picked element and '}' returns to the level
		/// above. Format errors end the process with exit code 1. OhError, IOException and
		/// FormatException are reported and rethrown, and the finally block closes the reader.
		/// </summary>
		public virtual void deliverDataString(string aFileName, DataFileContent aContent) {
			OhStreamReader breader;
			try {
				breader = new OhStreamReader(aFileName, true);
			} catch(FileNotFoundException) {
				// A missing send-port file is not an error: reading send-port data is skipped. A
				// missing file of any other content kind raises an OhError.
				if(aContent == DataFileContent.SDPDATA) {
					// if send port file is not found, only skipping
					// reading send port data.
					return;
				} else {
					throw new OhError("File open error.", oPrintString("\t"));
				}
			}
			int b = 0;
			// destinationLevel counts open braces. destination receives the next data block, and
			// destinationParent is where the next header is looked up.
			int destinationLevel = 0;
			object destination = null;
			object destinationParent = null;
			string dataStr;
			string[] elemNames = new string[3];
			try {
				while(true) {
					b = breader.skipWhites(); // parameter (skip white)
					if(b == -1) break;
					switch(b) {
						// '{' needs a header before it; otherwise destination is null and the
						// process exits. The element named by that header becomes the parent for
						// headers inside the block.
						case '{':
							breader.Read();
							destinationLevel++;
							if((destinationParent = destination) == null) {
								Console.Error.WriteLine("Trouble about '{' in data file.");
								Environment.Exit(1);
							}
							destination = this;
							break;
						case '}':
							breader.Read();
							// Dropping below zero means there are more '}' than '{'.
							if((destinationLevel = destinationLevel - 1) < 0) {
								Console.Error.WriteLine("Trouble about '}' in data file.");
								Environment.Exit(1);
							}
							destination = destinationParent;
							// The parent goes back up a level too, so a header after a nested block
							// is looked up beside the element whose block has ended.
							if(((OhObject)destination).Owner != null)
								destinationParent = ((OhObject)destination).Owner;
							break;
						// The data block goes into destination's DataString and is cleared after
						// use. For send-port files, restoreSendPortStock runs in between.
						case '(':
							breader.Read();
							// After the '(' is consumed there must be more input before
							// makeDataString reads the words.
							if(breader.skipWhites() == -1) {
								Console.Error.WriteLine("Trouble about '(' in data file.");
								Environment.Exit(1);
							}
							dataStr = makeDataString(breader);
							((OhElement)destination).DataString = dataStr;
							if(aContent == DataFileContent.SDPDATA)
								((OhElement)destination).restoreSendPortStock();
							((OhElement)destination).clearDataString();
							break;
						// A ')' reaching this switch is stray, because makeDataString consumes the
						// closing word of each block.
						case ')':
							Console.Error.WriteLine("Trouble about ')' in data file.");
							Environment.Exit(1);
							break;
						default:
							// A header is read as three words: object name, element name and
							// number.
							elemNames[0] = breader.readWord();
							elemNames[1] = breader.readWord();
							elemNames[2] = breader.readWord();
							// An element name that is a bracket or an empty word is a format
							// error.
							if(elemNames[1].Equals("(") || elemNames[1].Equals(")")
								|| elemNames[1].Equals("{") || elemNames[1].Equals("}")
								|| elemNames[1].Equals("")) {
								Console.Error.WriteLine("Trouble about ')' in data file.");
								Environment.Exit(1);
							}
							int elemNumber;
							// When the third word is a bracket or empty, the number defaults to 0
							// and pushBack is called on the reader. For example, "sys elem {"
							// selects element number 0.
							if(elemNames[2].Equals("(") || elemNames[2].Equals(")")
								|| elemNames[2].Equals("{") || elemNames[2].Equals("}")
								|| elemNames[2].Equals("")) {
								elemNumber = 0;
								breader.pushBack();
							} else {
								// A non-numeric third word raises FormatException, which is
								// reported and rethrown below.
								elemNumber = Int32.Parse(elemNames[2]);
							}
							// A header naming this total system resets both destination and parent
							// to this object. Any other header is looked up among
							// destinationParent's components, and an unknown one ends the process.
							if(objCompare(elemNames[0], elemNames[1], elemNumber)) {
								destination = this;
								destinationParent = this;
							} else if((destination = ((OhElement)destinationParent).getComponent(elemNames[0], 
								elemNames[1], elemNumber)) == null) {
								Console.Error.WriteLine("Trouble about ')' in data file.");
								Environment.Exit(1);
							}
							break;
					}
				}
				// Unbalanced braces at end of file end the process.
				if(destinationLevel != 0) {
					Console.Error.WriteLine("Trouble in data file.");
					Environment.Exit(1);
				}
			} catch(OhError) {
				Console.Error.WriteLine("Trouble in data file.");
				throw;
			} catch(IOException e) {
				OhError.WriteStackTrace(e, System.Console.Error);
				throw;
			} catch(FormatException e) {
				OhError.WriteStackTrace(e, System.Console.Error);
				throw;
			} finally {
				breader.Close();
			}
		}
		// -- assembly process (empty) -----------------//
		public void readAssembly() { // for users 
		}

		// -- parameter process ------------------------//
		public virtual void readParameterFile(string aParamFile) {
			// A missing parameter file becomes an OhError that names the file.
			OhStreamReader breader;
			try {
				breader = new OhStreamReader(aParamFile, true);
			} catch(FileNotFoundException e) {
				throw new OhError("cannot open \"" + aParamFile + "\"!");
			}

			try {
				string lineStr = null;
				Tokenizer tokenizer = null;
				string objName = "", eleName = "";
				int eleNo = 0;

				// The first non-blank line is a header identifying this object with one, two or
				// three words: element name; element name and number; or object name, element name
				// and number. A single word is matched with number 0, and any other word count is
				// an illegal line.
				if(breader.skipWhites() == -1) {
					throw new OhError("Parameter file error.");
				}
				lineStr = breader.ReadLine();
				// Tokens are counted on one tokenizer and read from a fresh one, because counting
				// consumes them.
				Tokenizer checktoken = new Tokenizer(lineStr);
				int count = 0;
				while(checktoken.HasMoreTokens()) {
					checktoken.NextToken();
					count++;
				}
				tokenizer = new Tokenizer(lineStr);

				if(count == 1){
					eleName = tokenizer.NextToken();
					if(!objCompare(eleName, 0)) {
						throw new OhError( "readParameterFile(): unmatched element"
							+ OhObject.NEWLINE
							+ "  " + objName
							+ "  " + eleName
							+ "  " + eleNo + OhObject.NEWLINE
							+ oPrintString("    "));
					}
				}
				else if(count == 2){
					eleName = tokenizer.NextToken();
					// A non-numeric number raises FormatException. No handler here catches it, so
					// it propagates after the finally block closes the reader.
					eleNo = Int32.Parse(tokenizer.NextToken());
					if(!objCompare(eleName, eleNo)) {
						throw new OhError( "readParameterFile(): unmatched element"
							+ OhObject.NEWLINE
							+ "  " + objName
							+ "  " + eleName
							+ "  " + eleNo + OhObject.NEWLINE
							+ oPrintString("    "));
					}
				}
				else if(count == 3){
					objName = tokenizer.NextToken();
					eleName = tokenizer.NextToken();
					eleNo = Int32.Parse(tokenizer.NextToken());
					if(!objCompare(objName, eleName, eleNo)) {
						throw new OhError( "readParameterFile(): unmatched element"
							+ OhObject.NEWLINE
							+ "  " + objName
							+ "  " + eleName
							+ "  " + eleNo + OhObject.NEWLINE
							+ oPrintString("    "));
					}
                }
				else {
					throw new OhError( "illegal line"
						+ OhObject.NEWLINE
						+ "  " + objName
						+ "  " + eleName
						+ "  " + eleNo + OhObject.NEWLINE
						+ oPrintString("      "));
				}

				// The rest of the file is read by the base parameter reader, from the reader's
				// position after the header, only once the header has matched.
				base.getParameter(breader);
			} catch(OhError e) {
				// Errors from matching or reading are wrapped with the file name, keeping the
				// inner message through what(" > ").
				string msg = "readParameterFile() method detected an OhError."
					+ OhObject.NEWLINE
					+ "when reading \"" + aParamFile + "\"" + OhObject.NEWLINE
					+ e.what(" > ");
				throw new OhError(msg);
			} catch(IOException e) {
				StringWriter eSw = new StringWriter();
				eSw.Write("readParameterFile() method detected an IOExeption." 
					+ OhObject.NEWLINE);
				eSw.Write("when reading \"" + aParamFile + "\"");
				string eMsg = eSw.ToString();
				eSw.Close();
				throw new OhError(eMsg);
			} finally {
				// Failures while closing are swallowed, so they cannot replace the exception
				// already being thrown.
				if(breader != null) {
					try {
						breader.Close();
					} catch(Exception e) {}
				}
			}
		}
		/// <summary>
		/// Uses the same header rules as readParameterFile. After a match, the rest of the file
		/// goes to base.getInitialState.
		/// </summary>
		public virtual void readInitialStateFile(string aInitStateFile) {
			OhStreamReader breader;
			try {
				breader = new OhStreamReader(aInitStateFile, true);
			} catch(FileNotFoundException e) {
				throw new OhError("cannot open " + aInitStateFile);
			}

			try {
				string lineStr = null;
				Tokenizer tokenizer = null;
				string objName = "", eleName = "";
				int eleNo = 0;

				if(breader.skipWhites() == -1) {
					throw new OhError("Initial State file error.");
				}
				lineStr = breader.ReadLine();
				Tokenizer checktoken = new Tokenizer(lineStr);
				int count = 0;
				while(checktoken.HasMoreTokens()) {
					checktoken.NextToken();
					count++;
				}
				tokenizer = new Tokenizer(lineStr);

				if(count == 1) {
					eleName = tokenizer.NextToken();
					if(!objCompare(eleName, 0)) {
						throw new OhError("readInitialStateFile(): unmatched element"
							+ OhObject.NEWLINE
							+ "  " + objName
							+ "  " + eleName
							+ "  " + eleNo + OhObject.NEWLINE
							+ oPrintString("    "));
					}
				}
				else if(count == 2) {
					eleName = tokenizer.NextToken();
					eleNo = Int32.Parse(tokenizer.NextToken());
					if(!objCompare(eleName, eleNo)) {
						throw new OhError("readInitialStateFile(): unmatched element"
							+ OhObject.NEWLINE
							+ "  " + objName
							+ "  " + eleName
							+ "  " + eleNo + OhObject.NEWLINE
							+ oPrintString("   "));
					}
				}
				else if(count == 3) {
					objName = tokenizer.NextToken();
					eleName = tokenizer.NextToken();
					eleNo = Int32.Parse(tokenizer.NextToken());
					if(!objCompare(objName, eleName, eleNo)) {
						throw new OhError("readInitialStateFile(): unmatched element"
							+ OhObject.NEWLINE
							+ "  " + objName
							+ "  " + eleName
							+ "  " + eleNo + OhObject.NEWLINE
							+ oPrintString("   "));
					}
				}
				else {
					throw new OhError("illegal line"
						+ OhObject.NEWLINE
						+ "  " + objName
						+ "  " + eleName
						+ "  " + eleNo + OhObject.NEWLINE
						+ oPrintString("      "));
				}
				base.getInitialState(breader);
			} catch(OhError e) {
				string errStr = "readInitialStateFile() method detected an error"
					+ OhObject.NEWLINE
					+ "when reading \"" + aInitStateFile + "\"" + OhObject.NEWLINE
					+ e.what(" > ");
				throw new OhError(errStr);
			} catch(IOException e) {
				// An IOException is reported with only the method and file name; its own message
				// is not included.
				string errStr = "readInitialStateFile() method detected an error"
					+ OhObject.NEWLINE
					+ "when reading \"" + aInitStateFile + "\"";
				throw new OhError(errStr);
			} finally {
				if(breader != null) {
					try {
						breader.Close();
					} catch(Exception e) {
					}
				}
			}
		}
		/// <summary>
		/// Send-port files use the nested brace format, and a missing one is skipped rather than
		/// reported.
		/// </summary>
		public virtual void readSendPortFile(string aSendFile) {
			deliverDataString(aSendFile, DataFileContent.SDPDATA);
		}
		/// <summary>
		/// Expects three words: year, seconds and fraction. Unreadable or unparsable words give an
		/// OhError carrying this object's printout.
		/// </summary>
		public override void setInitialState(OhStreamReader aSr) {
			int tempYear = 0;
			long tempTsec = 0;
			double tempFrac = 0;
			try {
				aSr.skipWhites();
				tempYear = Int32.Parse(aSr.readWord());
				tempTsec = Int64.Parse(aSr.readWord());
				tempFrac = Double.Parse(aSr.readWord());
			} catch(IOException e) {
				throw new OhError("Error in setInitialState()." + OhObject.NEWLINE
					+ oPrintString("\t"));
			} catch(FormatException e) {
				throw new OhError("Error in setInitialState()." + OhObject.NEWLINE
					+ oPrintString("\t"));
			}
			// A year of 0 or less keeps the existing current time. For example, "0 0 0" leaves
			// _currentTime as it was before it is passed to base.initialTime.
			if(tempYear > 0) {
				_currentTime = new OhTimePoint(tempYear, tempTsec, tempFrac);
			}
			base.initialTime(_currentTime);
		}
		// -- element sharing process ------------------//
		public override OperationFlag doShareInfo() { // for users 
			OperationFlag ret;
			bool atLeastOneElementHasShared = false;
			bool allElementHaveShared = true;

			// shareInfo for the total system runs only on the first call; the flag stops it
			// repeating on later calls.
			if(!_shareInfoDoneP) {
				if(!shareInfo()) {
					throw new OhError(oPrintString("    "));
				}
				_shareInfoDoneP = true;
			}
			int gid = 0;
			int idx = 0;
			// Passes over all components and iterators repeat while any element reports E_DONE.
			// The final pass, in which nobody made progress, decides the result: no E_UNDONE means
			// E_ALREADY.
			do {
				atLeastOneElementHasShared = false;
				allElementHaveShared = true;
				for(idx = 0; idx < _numberOfComponents; idx++) {
					ret = ((OhElement)_componentArray[idx]).doShareInfo();
					if(ret == OperationFlag.E_DONE) atLeastOneElementHasShared = true;
					if(ret == OperationFlag.E_UNDONE) allElementHaveShared = false;
				}
				for(gid = 0; gid < _numberOfIteratorSets; gid++) {
					for(idx = 0; idx < _numberOfIterators[gid]; idx++) {
						ret = ((OhElement)_iteratorArray[gid][idx]).doShareInfo();
						if(ret == OperationFlag.E_DONE) atLeastOneElementHasShared = true;
						if(ret == OperationFlag.E_UNDONE) allElementHaveShared = false;
					}
				}
			} while(atLeastOneElementHasShared);
			if(allElementHaveShared) return OperationFlag.E_ALREADY;
			// when some elements are not shared information
			for(idx = 0; idx < _numberOfComponents; idx++) {
				if(((OhElement)_componentArray[idx]).doShareInfo()
					== OperationFlag.E_UNDONE) {
					StreamWriter temp = new StreamWriter(
						Console.OpenStandardError(), System.Text.Encoding.Default);
					temp.AutoFlush = true;
					((OhElement)_componentArray[idx]).oPrint(temp, "\t");
				}
			}
			for(gid = 0; gid < _numberOfIteratorSets; gid++) {
				for(idx = 0; idx < _numberOfIterators[gid]; idx++) {
					if(((OhElement)_iteratorArray[gid][idx]).doShareInfo()
						== OperationFlag.E_UNDONE) {
						StreamWriter temp = new StreamWriter(
							Console.OpenStandardError(), System.Text.Encoding.Default);
						temp.AutoFlush = true;
						((OhElement)_iteratorArray[gid][idx]).oPrint(temp, "\t");
					}
				}
			}
			return OperationFlag.E_UNDONE;
		}
		// -- data input process -----------------------//
		//   for users 
		public virtual bool canYouInputDataTime(
			OhTimePoint aInputFrom, OhTimePoint aInputTo) {
			// The window starts as the widest range. With no send ports these Min and Max values
			// are copied back into the arguments unchanged.
			IOhTimePointImmutable latestTidyStartTime = OhTimePoint.OhTimePointMin; // for saving latest time of tidy data
			IOhTimePointImmutable latestTidyEndTime = OhTimePoint.OhTimePointMax;   // for saving latest time of tidy data
			OhArrayList dataArray = null;
			int dataLength = 0;
			OhDataPack pool;
			// One-element arrays act as output parameters for getDataPackArray.
			OhArrayList[] dataArrayPointer = { dataArray };
			int[] dataLengthPointer = { dataLength };

			for(int sdpId = 0; sdpId < _numberOfSendPorts; sdpId++) {
				// input data (all send ports shall have same data).
				((OhInputPort)_sendPortArray[sdpId]).getDataPackArray(dataArrayPointer, dataLengthPointer);
				dataArray = dataArrayPointer[0];
				dataLength = dataLengthPointer[0];
				// Any port without data makes the whole window unavailable, and the arguments are
				// left untouched.
				if(dataLength <= 0) return false;

				pool = (OhDataPack)dataArray[0]; // first data
				// The start bound is the later of aInputFrom and a port's first data time. The end
				// bound is the earlier of aInputTo and a port's last data time.
				latestTidyStartTime = (aInputFrom.CompareTo(pool.DataTime) > 0)
					? (aInputFrom) : (pool.DataTime);

				pool = (OhDataPack)dataArray[dataLength - 1];                // last data
				latestTidyEndTime = (aInputTo.CompareTo(pool.DataTime) > 0)
					? (pool.DataTime) : (aInputTo);
			}

			// Each port pass overwrites both bounds, so the values copied back come from the final
			// port. For example, from 10 and to 50 with data spanning 12 to 40 give a window of 12
			// to 40.
			aInputFrom.copy(latestTidyStartTime);
			aInputTo.copy(latestTidyEndTime);
			return true;
		}
		// for users 
		public virtual void inputData() {
			for(int idx = 0; idx < _numberOfSendPorts; idx++) {
				((OhInputPort)_sendPortArray[idx]).inputData();
			}
		}

		// -- data output process ----------------------//
		//   for users 
		public virtual void outputData() {
			for(int idx = 0; idx < _numberOfReceivePorts; idx++) {
				((OhOutputPort)_receivePortArray[idx]).outputData();
			}
		}

		// -- execution process ------------------------//
		public override bool initialOutput() { // for users 
			// The default hook reports success. initialWork throws if an override returns false.
			return true;
		}
		public override bool initialWork() { // for users 
			// initialOutput runs only on the first call. Later calls still input data and retry
			// the elements.
			if(!_initialWorkDoneP) {
				if(!initialOutput()) {
					throw new OhError("Cannot do initialOutput() for total system.");
				}
				_initialWorkDoneP = true;
			}
			// Variable input Data "Total System"
			inputData();

			bool atLeastOneElementHasWorked;
			bool allElementHaveWorked;
			// Passes repeat while at least one element returns E_DONE. The last pass decides
			// whether every element is finished.
			while(true) {
				int idx;
				OperationFlag work;
				atLeastOneElementHasWorked = false;
				allElementHaveWorked = true;
				for(idx = 0; idx < _numberOfComponents; idx++) {
					work = ((OhElement)_componentArray[idx]).doInitialWork();
					if(work == OperationFlag.E_DONE) atLeastOneElementHasWorked = true;
					if(work == OperationFlag.E_UNDONE) allElementHaveWorked = false;
				}
				for(int gid = 0; gid < _numberOfIteratorSets; gid++) {
					for(idx = 0; idx < _numberOfIterators[gid]; idx++) {
						work = ((OhElement)_iteratorArray[gid][idx]).doInitialWork();
						if(work == OperationFlag.E_DONE) atLeastOneElementHasWorked = true;
						if(work == OperationFlag.E_UNDONE) allElementHaveWorked = false;
					}
				}
				if(atLeastOneElementHasWorked) continue;
				else break;
			}
			// The initial target time is set only when no element reported E_UNDONE in the final
			// pass.
			if(allElementHaveWorked) {
				// Set "Initial Target Time"
				initializeTargetTime();
				return true;
			} else {
				int idx;
				// Unfinished elements are found by asking each once more, and they are printed to
				// standard error.
				for(idx = 0; idx < _numberOfComponents; idx++) { // for omissions
					if(((OhElement)_componentArray[idx]).doInitialWork()
						== OperationFlag.E_UNDONE) {
						StreamWriter temp = new StreamWriter(
							Console.OpenStandardError(), System.Text.Encoding.Default);
						temp.AutoFlush = true;
						((OhElement)_componentArray[idx]).oPrint(temp, "\t");
					}
				}
				for(int gid = 0; gid < _numberOfIteratorSets; gid++) {
					for(idx = 0; idx < _numberOfIterators[gid]; idx++) {
						if(((OhElement)_iteratorArray[gid][idx]).doInitialWork()
							== OperationFlag.E_UNDONE) {
							StreamWriter temp = new StreamWriter(
								Console.OpenStandardError(), System.Text.Encoding.Default);
							temp.AutoFlush = true;
							((OhElement)_iteratorArray[gid][idx]).oPrint(temp, "\t");
						}
					}
				}
				Console.Out.WriteLine("OhTotalSystem.initialWork()");
				return false;
			}
		}
		// Vartual method
		public virtual OhTimePoint getNecessaryTimeFrom() {
			// By default the input window runs from the current time to the terminal time.
			return _currentTime;
		}
		// Vartual method
		public virtual OhTimePoint getNecessaryTimeTo() {
			return _terminalTime;
		}
		public override OhTime calculateTimeStep() { // for users 
			long sec;
			OhTime timeStep;
			// Asks until the reply gives a positive step. Five words are day hour min sec frac,
			// four are hour min sec frac, and three are an absolute time (year sec frac) from
			// which the current time is subtracted. Other counts and non-numbers ask again, and a
			// null reply quits.
			while(true) {
				StringWriter sw1 = new StringWriter();
				sw1.Write(_newestDataTimeCol + "# Key in time step or terminal time for 'total system'.");
				sw1.Write(OhObject.NEWLINE);
				sw1.Write("# current time (year sec frac) = " + _currentTime.Year
					+ " " + _currentTime.Tsec + " " + _currentTime.Frac);
				sw1.Write(OhObject.NEWLINE);
				sw1.Write("# time step (day hour min sec frac) or terminal time (year sec frac)");
				sw1.Write(OhObject.NEWLINE);
				StringWriter sw2 = new StringWriter();
				sw2.Write(_currentTime.Year + " " +
					_currentTime.Tsec + " " + _currentTime.Frac);
				string defaultStr = sw1.ToString();
				// The default reply is the current time itself, which gives a zero step and is
				// refused.
				string defaultRet = sw2.ToString();
				sw1.Close();
				sw2.Close();

				string replyStr = OhInterface.getReply(defaultStr, defaultRet);
				if(replyStr == null) throw new OhError("Quit.");

				Tokenizer tokenizer = new Tokenizer(replyStr);
				int count = 0;
				while(tokenizer.HasMoreTokens()) {
					tokenizer.NextToken();
					count++;
				}
				tokenizer = new Tokenizer(replyStr);

				try {
				if(count == 5) {
					int tempDay = Int32.Parse(tokenizer.NextToken());
					int tempHour = Int32.Parse(tokenizer.NextToken());
					long tempMin = Int64.Parse(tokenizer.NextToken());
					long tempSec = Int64.Parse(tokenizer.NextToken());
					double tempFrac = Double.Parse(tokenizer.NextToken());
					// For example, "1 2 3 4 0.5" gives 4 + 60*(3 + 60*(2 + 24*1)) = 93784 seconds,
					// with fraction 0.5.
					sec = tempSec + 60L * (tempMin + 60 * (tempHour + 24 * tempDay));
					timeStep = new OhTime(sec, tempFrac);
					if(timeStep.toDouble() <= 0) {
						StringWriter errSw = new StringWriter();
						errSw.Write("OHyMoSj pause:" + OhObject.NEWLINE);
						errSw.Write("You inputed:   " + replyStr + OhObject.NEWLINE);
						errSw.Write("But this produces non-positive time step");
						string errStr = errSw.ToString();
						errSw.Close();
						OhInterface.pause(errStr);
						continue;
					}
					break;
				} else if(count == 4) {
					int tempHour = Int32.Parse(tokenizer.NextToken());
					long tempMin = Int64.Parse(tokenizer.NextToken());
					long tempSec = Int64.Parse(tokenizer.NextToken());
					double tempFrac = Double.Parse(tokenizer.NextToken());
					// For example, "1 30 0 0" gives 60*(30 + 60*1) = 5400 seconds.
					sec = tempSec + 60L * (tempMin + 60 * tempHour);
					timeStep = new OhTime(sec, tempFrac);
					if(timeStep.toDouble() <= 0) {
						StringWriter errSw = new StringWriter();
						errSw.Write("OHyMoSj pause:" + OhObject.NEWLINE);
						errSw.Write("You inpupted:   " + replyStr + OhObject.NEWLINE);
						errSw.Write("But this produces non-positive time step");
						string errStr = errSw.ToString();
						errSw.Close();
						OhInterface.pause(errStr);
						continue;
					}
					break;
				} else if(count == 3) {
					int y = Int32.Parse(tokenizer.NextToken());
					long s = Int64.Parse(tokenizer.NextToken());
					double f = Double.Parse(tokenizer.NextToken());
					OhTimePoint aTime = new OhTimePoint(y, s, f);
					// The step is the keyed time minus the current time, so a time not after now
					// is refused.
					timeStep = OhTimePoint.sub(aTime,
						_currentTime);
					if(timeStep.toDouble() <= 0) {
						OhInterface.pause("OHyMoS.NET pause:" + OhObject.NEWLINE
							+ "You inputed:   " + replyStr + OhObject.NEWLINE
							+ "But this produces non-positive time step");
						continue;
					}
					break;
				} else {
					OhInterface.pause("# Invalid input" + OhObject.NEWLINE);
				}
				} catch(FormatException) {
					// A word that is not a number is invalid too, and the step is asked again.
					OhInterface.pause("# Invalid input" + OhObject.NEWLINE);
				}
			}
			return timeStep;
		}

		//-- mcalculation process ---------------------//
		//   for users 
		public override bool calculate() {
			return true;
		}
		// -- execution process ------------------------//
		public override bool work() { // for users 
			// Runs rounds until the user answers Y. Each round asks for a time step and a
			// medium-term increment, sets the terminal time to the current time plus the step, and
			// then advances the medium-term target by the increment. Elements are stepped up to
			// each target until the target reaches the terminal time.
			bool bellowMediumTermTargetTime = false;
			bool atLeastOneElementHasWorked;
			bool allElementHaveWorked;

			int gid = 0;
			int idx = 0;
			// Rewind counts per iterator set. They are reset at each medium-term step and on
			// convergence.
			int[] rwdCnts = new int[_numberOfIteratorSets];
			char ch;
			try {
				do {
					_timeStep = calculateTimeStep(); // Medium_Term_Target_Time won't be over Terminal_time.

					// Set Defalt value to Medium Target Time.
					// Setting this, TotalSystem Dinamic control the time.
					OhTime mediumTargetTimeIncrement = new OhTime(0, 0.0);
					// Accepts two to five words: sec frac; min sec frac; hour min sec frac; or day
					// hour min sec frac. Other counts and non-numbers leave the increment at zero,
					// and it is asked again. The default reply is the time step's string form.
					while(true) {
						StringWriter sw = new StringWriter();
						sw.Write("# _timeStep = " + _timeStep + " (sec)");
						sw.Write(OhObject.NEWLINE);
						sw.Write("# Key in \"Medium Term Target Time\" increment"); // Write Time dialog
						sw.Write(OhObject.NEWLINE);
						sw.Write("#   (sec frac) or (min sec frac) or (hour min sec frac) or (day hour min sec frac) ");
						sw.Write(OhObject.NEWLINE);

						StringWriter sw1 = new StringWriter();
						sw1.Write(_timeStep);

						string defaultStr = sw.ToString();
						string defaultRet = sw1.ToString();
						sw.Close();
						sw1.Close();

						string replyStr = OhInterface.getReply(defaultStr, defaultRet);
						mediumTargetTimeIncrement = new OhTime(0, 0.0);
						if(replyStr == null) throw new OhError("Quit.");

						Tokenizer tokenizer = new Tokenizer(replyStr);
						int count = 0;
						while(tokenizer.HasMoreTokens()) {
							tokenizer.NextToken();
							count++;
						}
						tokenizer = new Tokenizer(replyStr);

						try {
						if(count == 5) {
							int tempDay = Int32.Parse(tokenizer.NextToken());
							int tempHour = Int32.Parse(tokenizer.NextToken());
							long tempMin = Int64.Parse(tokenizer.NextToken());
							long tempSec = Int64.Parse(tokenizer.NextToken());
							double tempFrac = Double.Parse(tokenizer.NextToken());
							mediumTargetTimeIncrement = new OhTime(
								tempSec + 60L * (tempMin + 60 * (tempHour + 24 * tempDay)),
								tempFrac);
						} else if(count == 4) {
							int tempHour = Int32.Parse(tokenizer.NextToken());
							long tempMin = Int64.Parse(tokenizer.NextToken());
							long tempSec = Int64.Parse(tokenizer.NextToken());
							double tempFrac = Double.Parse(tokenizer.NextToken());
							mediumTargetTimeIncrement = new OhTime(
								tempSec + 60L * (tempMin + 60 * tempHour),
								tempFrac);
						} else if(count == 3) {
							long tempMin = Int64.Parse(tokenizer.NextToken());
							long tempSec = Int64.Parse(tokenizer.NextToken());
							double tempFrac = Double.Parse(tokenizer.NextToken());
							mediumTargetTimeIncrement = new OhTime(
								tempSec + 60L * tempMin,
								tempFrac);
						} else if(count == 2) {
							long tempSec = Int64.Parse(tokenizer.NextToken());
							double tempFrac = Double.Parse(tokenizer.NextToken());
							mediumTargetTimeIncrement = new OhTime(tempSec, tempFrac);
						}
						} catch(FormatException) {
							// A word that is not a number leaves the increment at zero, so it is
							// refused below and asked again.
						}
						if(mediumTargetTimeIncrement.toDouble() > 0)
							break;
						else
							OhInterface.pause("# Invalid input : \"Medium Term Target Time\" increment <= 0");
					}
					// Each round sets a new terminal time one step past the current time, so a
					// later round continues from where the last one stopped.
					_terminalTime = OhTimePoint.add(_currentTime, _timeStep);

					// Set _mediumTermTargetTime parameters made from _currentTime.
					_mediumTermTargetTime = new OhTimePoint(_currentTime);

					// DateTime ticks are 100 ns; they are used below to time the calculation.
					long timeS = System.DateTime.Now.Ticks;

					// Iteration loop (loop 1)
					try {
						while(true) {
							// This flag records whether any element worked during this medium-term
							// step.
							bellowMediumTermTargetTime = false;
							for(gid = 0; gid < _numberOfIteratorSets; gid++)
								rwdCnts[gid] = 0;
							// Calculating _mediumTermTargetTime
							_mediumTermTargetTime.add(mediumTargetTimeIncrement);
							// Medium Term Target Time is more 
							//   than current time
							if(_currentTime.CompareTo(_mediumTermTargetTime) > 0) {
								// finish condition of this while loop
								if(_currentTime.CompareTo(_terminalTime) < 0) {
									// If the current time is already past the target, the target
									// is advanced again without working any element, provided the
									// current time is before the terminal time. Otherwise loop 1
									// ends.
									continue;
								} else {
									break;
								}
							} else {
								// Medium Term Target Time is less 
								//   - Judge OhyMos should finish or not
								// end controll for Iteration
								do {
									// Each pass calls work() on the components: the first that
									// returns true marks progress, and the ones after it then run
									// with their results ignored. When none works, idx ends at the
									// count and the follow-up loop runs nothing.
									atLeastOneElementHasWorked = false;
									// One Time Step Calculation
									for(idx = 0; idx < _numberOfComponents; idx++) {
										if(((OhElement)_componentArray[idx]).work()) {
											bellowMediumTermTargetTime = atLeastOneElementHasWorked = true;
											break;
										}
									}
									// Next Time Step Calculation
									while(++idx < _numberOfComponents)
										((OhElement)_componentArray[idx]).work();

									// Iteration Group & incomplete Time Step Calculation
									// done after One Time Step
									for(gid = 0; gid < _numberOfIteratorSets; gid++) {
										// Iterators of one set repeat the same first-worker
										// pattern until a pass in which none of them worked.
										do {
											// But
											// Iterating the calculation incompleted at MTTT
											// Exit the loop until all elements have worked
											// At MTTT means: 
											//   from the element on the left containing called 
											//   to the rightside element suchfor finish main loop.
											allElementHaveWorked = false;
											for(idx = 0; idx < _numberOfIterators[gid]; idx++) {
												if(((OhElement)_iteratorArray[gid][idx]).work()) {
													bellowMediumTermTargetTime =
														atLeastOneElementHasWorked =
														allElementHaveWorked = true;
													break;
												}
											}
											// On all potential steps loop
											while(++idx < _numberOfIterators[gid])
												((OhElement)_iteratorArray[gid][idx]).work();
										} while(allElementHaveWorked);

										// When main has finished program in this loop, sub system ins Iteration Group
										// are sent calculating OK or Rewind
										if(hasReachedTargetTime(gid)) {
											// Loop the elements of its MTTT
											if(hasConverged(gid)) {
												// Loop until convergence
												flushData(gid);
												// After flushing on convergence, the set's fixed
												// time is renewed and a new target time is set from
												// calculateIterationStep.
												renewFixedTime(gid);
												renewTargetTime(gid, calculateIterationStep(gid));
												// Iteration opration end
												rwdCnts[gid] = 0;
											} else {
												// Without convergence the set is rewound to retry.
												// 1000 rewinds within one medium-term step raise an
												// OhError naming the set.
												rewindCurrentTime(gid); // Restart
												if(++rwdCnts[gid] >= 1000) {
													throw new OhError("\tin group [" + gid
														+ "]." + OhObject.NEWLINE
														+ oPrintString("\t"));
												}
											}
										}
										// If more to the MTTT than when the output.
									}
								} while(atLeastOneElementHasWorked);

								// No element worked anywhere in this step, so loop 1 ends without
								// renewing the current time.
								if(!bellowMediumTermTargetTime) {
									Console.Out.Write(OhObject.NEWLINE);
									Console.Out.Write("# No object has worked."
										+ OhObject.NEWLINE);
									break;
								}

								// The current time must reach the medium-term target; stopping
								// short ends loop 1 with an error message.
								renewCurrentTime();
								if(_currentTime.CompareTo(_mediumTermTargetTime) < 0) {
									Console.Error.WriteLine(OhObject.NEWLINE);
									Console.Error.WriteLine(
										"# Error : Stopped before \"MediumTermTargetTime\"."
										+ OhObject.NEWLINE);
									break;
								}

								// A target before the terminal time starts another pass. Reaching
								// the terminal time outputs data once and ends loop 1.
								if(_mediumTermTargetTime.CompareTo(_terminalTime) < 0) {
									// If not at the end then continue
									continue;
								}
								outputData();
								break;
							}
						}
					} catch(OhCannotGetDataError e) {
						// Missing data ends loop 1 early, but data is still output.
						OhInterface.pause("# ERROR : Now in catch block. ");
						outputData();
					}
					long timeE = System.DateTime.Now.Ticks;
					// Ticks of 100 ns divided by 10000 give milliseconds; for example, 25,000,000
					// ticks is 2500 ms.
					long timeW = (timeE - timeS) / (10 * 1000);
					StringWriter sw2;
					while(true) {
						sw2 = new StringWriter();
						sw2.Write(OhObject.NEWLINE);
						sw2.WriteLine("# The time which simulation calculation took is "
							+ timeW + "[msec].");
						sw2.WriteLine("# Now : _currentTime = " + _currentTime
							+ " : _terminalTime = " + _terminalTime);
						sw2.WriteLine("# Quit? Key in [Y(y)] or [N(n)]");
						string defaultStr = sw2.ToString();
						sw2.Close();
						string replyStr = OhInterface.getReply(defaultStr, "y");
						if(replyStr == null) throw new OhError("Quit.");
						OhStringReader sr = new OhStringReader(replyStr);
						// Only the first character counts. An empty reply reads -1, which casts to
						// a non-letter and is asked again. 'N' inputs fresh data and starts
						// another round.
						int cin = sr.Read();
						ch = (char)cin;
						switch(ch) {
							case 'Y':
							case 'y':
								break;
							case 'N':
							case 'n':
								inputData();
								break;
							default:
								Console.Out.Write("# Invalid input : Key in 'Y' or 'N'"
									+ OhObject.NEWLINE + OhObject.NEWLINE);
								continue;
						}
						break;
					}
					// Simulation is over
					if(ch == 'Y' || ch == 'y') break;
				} while(true);
			} catch(IOException e) {
				// An IOException from the dialogs pauses the run, and work still returns true.
				OhInterface.pause("# Error : Now in catch block" + OhObject.NEWLINE);
			}
			return true;
		}
		// -- termination process ----------------------//
		public override void saveTerminalState(StreamWriter aPw) { // for users 
			// Only the current time is written for the total system itself.
			aPw.Write(_currentTime);
		}

		public virtual void writeTerminalState(string aFileName) {
			StreamWriter oPw = null;
			try {
				// The file is overwritten. After two comment lines, the base class writes the
				// elements' states.
				oPw = new StreamWriter(aFileName, false,
					System.Text.Encoding.Default);
				oPw.Write("# terminal state of " + _objectName + " " + OhObject.NEWLINE);
				oPw.Write("# _currentTime =    " + _currentTime + " " + OhObject.NEWLINE);
				base.terminalState(oPw);
			} catch(IOException e) {
				throw new OhError(oPrintString("\t"));
			} finally {
				if(oPw != null) oPw.Close();
			}
		}
		public virtual void writeSendPortStock(string aFileName) {
			StreamWriter oPw = null;
			try {
				oPw = new StreamWriter(aFileName, false,
					System.Text.Encoding.Default);
				oPw.Write("# send port data of  " + _objectName + " " + OhObject.NEWLINE);
				oPw.Write("# _currentTime =     " + _currentTime + " " + OhObject.NEWLINE
					+ "# " + OhObject.NEWLINE);
				// This object's stock is written first, then the children inside braces, matching
				// the nested format that deliverDataString reads back. With no components and no
				// iterator sets, no braces are written.
				saveSendPortStock(oPw);
				int gid, idx;
				if(_numberOfComponents > 0 || _numberOfIteratorSets > 0) {
					oPw.Write("{" + OhObject.NEWLINE);
					for(idx = 0; idx < _numberOfComponents; idx++) {
						((OhElement)_componentArray[idx]).saveSendPortStock(oPw);
					}
					for(gid = 0; gid < _numberOfIteratorSets; gid++) {
						for(idx = 0; idx < _numberOfIterators[gid]; idx++) {
							((OhElement)_iteratorArray[gid][idx]).saveSendPortStock(oPw);
						}
					}
					oPw.Write("}" + OhObject.NEWLINE);
				}
			} catch(IOException e) {
				throw new OhError(oPrintString("\t"));
			} finally {
				if(oPw != null) oPw.Close();
			}
		}
		/// <summary>
		/// The print helpers list send ports as inputs and receive ports as outputs. The forms
		/// without a head indent with four spaces.
		/// </summary>
		public virtual void printInputs(StreamWriter aPw, string aHead) {
			printObjects(aPw, aHead, "Inputs :", _sendPortArray,
				_numberOfSendPorts);
		}
		public virtual void printInputs(StreamWriter aPw) {
			printObjects(aPw, "    ", "Inputs :", _sendPortArray,
				_numberOfSendPorts);
		}
		public virtual void printOutputs(StreamWriter aPw, string aHead) {
			printObjects(aPw, aHead, "Outputs :", _receivePortArray,
				_numberOfReceivePorts);
		}
		public virtual void printOutputs(StreamWriter aPw) {
			printObjects(aPw, "    ", "Outputs :", _receivePortArray,
				_numberOfReceivePorts);
		}
  }
}
