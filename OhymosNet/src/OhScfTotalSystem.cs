/*
 * Builds the top-level system of a simulation model from an SCF text file whose path is given to
 * the constructor. The constructor reads a header of five counts, then the [InputPorts],
 * [Components], [Iterators] and [OutputPorts] sections in that order. For each record it creates
 * an object from its class name, looked up through the OhAssembly dictionaries, and initializes
 * it. The overrides called later reopen the same file by the stored path and scan forward to their
 * own section. They then reach the constructor's arrays by the zero-based index written in the
 * file. The constructor must therefore have finished, and the file must still exist, before
 * registration or connection is run.
 */
using System;
using System.IO;


namespace OhymosNet
{
	/// <summary>
	/// The arrays below are indexed by the ids written in the SCF file. Each count field holds the
	/// number read from the file header. When that count is zero or negative, its array stays null,
	/// and every loop bounded by the count does nothing.
	/// </summary>
	public class OhScfTotalSystem:OhTotalSystem
	{
		/// <summary>
		/// Filled from the [InputPorts] section. Records in [ConnectPorts] that start with 'r'
		/// refer to these ports by index.
		/// </summary>
		protected internal OhPort[] _receivePorts = null;
		protected internal int _numOfReceivePorts;
		/// <summary>
		/// Filled from the [OutputPorts] section. Connection records refer to these ports with the
		/// kind 's'.
		/// </summary>
		protected internal OhPort[] _sendPorts = null;
		protected internal int _numOfSendPorts;
		/// <summary>
		/// Filled from the [Components] section. Connection records refer to these elements with
		/// the kind 'c'.
		/// </summary>
		protected internal OhElement[] _elements = null;
		protected internal int _numOfElements;
		/// <summary>
		/// Filled from the [Iterators] section. Connection records refer to these with the kind
		/// 'i', and [RegisterIterators] groups them into sets by index.
		/// </summary>
		protected internal OhElement[] _iterators = null;
		protected internal int _numOfIterators;
		
		/// <summary>
		/// Kept so that registerIterators, connectPorts and connectComponents can each open the
		/// file again from its start.
		/// </summary>
		protected internal string _scfFile = null;
		
		/// <param name="aFileName">
		/// The path of SCF file.
		/// </param>
		public OhScfTotalSystem(string aFileName):base()
		{
			// The class name is set before the check below, so the oPrintString output in the
			// error already carries it.
			_className = "OhScfTotalSystem";
			
			// If the base constructor has already set _objectName, construction stops with an
			// OhError that includes this object's printout.
			if (_objectName != null)
			{
				throw new OhError("\t\"OhScfTotalSystem\", aObjNum(arg) = 0" + NEWLINE + oPrintString("\t"));
			}
			// The total system always gets the fixed name "totalSystem" and object number 0.
			_objectName = "totalSystem";
			_objectNumber = 0;
			_scfFile = aFileName;

			OhStreamReader _st = null;
			
			try
			{
			    _st = new OhStreamReader(_scfFile, true);
				
				_st.skipWhites();
				// The header is five whitespace-separated integers, in this order: input ports,
				// components, iterators, iterator sets, output ports. For example, "2 3 1 1 2"
				// allocates 2, 3, 1 and 2 slots and records one iterator set. A token that is not
				// an integer throws FormatException, which the general catch below turns into an
				// OhError.
				_numOfReceivePorts = int.Parse(_st.readWord());
				if (_numOfReceivePorts > 0)
				{
					_receivePorts = new OhPort[_numOfReceivePorts];
				}
					
				_st.skipWhites();
				_numOfElements = int.Parse(_st.readWord());
				if (_numOfElements > 0)
				{
					_elements = new OhElement[_numOfElements];
				}
				
				_st.skipWhites();
				_numOfIterators = int.Parse(_st.readWord());
				if (_numOfIterators > 0)
				{
					_iterators = new OhElement[_numOfIterators];
				}
					
				_st.skipWhites();
				// Only the count is kept here. The iterator sets themselves are built later by
				// registerIterators from the [RegisterIterators] section.
				_numberOfIteratorSets = int.Parse(_st.readWord());
				
				_st.skipWhites();
				_numOfSendPorts = int.Parse(_st.readWord());
				if (_numOfSendPorts > 0)
				{
					_sendPorts = new OhPort[_numOfSendPorts];
				}

				int i;
				int id;

                // Class names from the file are prefixed with "OhymosNet." and looked up in this
                // object's dictionaries. Port classes come from PortAssemblyDic, and component and
                // iterator classes come from ElementAssemblyDic.
                OhAssembly variableAssembly = OhAssembly.Default;

                //******** [INPUTPORTS] ********
				_st.skipWhites();
				string word = _st.readWord();
				// Every section must start with its exact header token. Otherwise reading stops
				// with an OhError naming the missing section.
				if (word.Equals("[InputPorts]"))
				{
					string objectName;
                    System.Reflection.Assembly Asm;

                    // Each input-port record is three tokens: id, object name and class name.
                    // There is no object number, so init is given 0.
                    for (i = 0; i < _numOfReceivePorts; i++)
					{
						_st.skipWhites();
						id = int.Parse(_st.readWord());
						_st.skipWhites();
						objectName = _st.readWord();
						_st.skipWhites();
						string className = _st.readWord();
						// Ids must run 0, 1, 2 … in file order. For example, records with ids 0
						// then 2 fail on the second record, with "expected 1, but it was 2". The
						// check runs only after all three tokens of the record are read.
						if (id != i)
						{
							StringWriter _sw = new StringWriter();
							_sw.Write("SCF Total data error in [InputPorts] section. The id number " + i +
									  " was expected, but it was " + id + "." + NEWLINE);
							string _message = _sw.ToString();
							_sw.Close();
							throw new OhError(_message);
						}

				        // A class name missing from the dictionary, or absent from the assembly it
				        // maps to (GetType is called with throwOnError true), ends in
				        // TypeLoadException. That exception is rewrapped as an OhError by the
				        // catch below.
				        if (variableAssembly.PortAssemblyDic.TryGetValue("OhymosNet." + className, out Asm))
				        {
				            Type type = Asm.GetType("OhymosNet." + className, true);
                            _receivePorts[i] = OhPort.create(type);
                            // init receives the reader itself, so any extra tokens the port reads
                            // are taken from the file here, before the next record is parsed.
                            _receivePorts[i].init(objectName, 0, _st);

                        }
				        else
				            throw new TypeLoadException("\"" + className + "\" doesn't exist in OHyMoS.NET.");
				    }
				}
				else
				{
					string _message = "SCF Total data error: no [InputPorts] section." + NEWLINE;
					throw new OhError(_message);
				}
				
				//******** [COMPONENTS] ********
				_st.skipWhites();
				word = _st.readWord();
				if (word.Equals("[Components]"))
				{
					string objectName;
					int objectNumber;
                    System.Reflection.Assembly Asm;

                    // Component records have four tokens: id, object name, object number and class
                    // name. Because id must equal i, storing at _elements[id] fills the array in
                    // order.
                    for (i = 0; i < _numOfElements; i++)
					{
						_st.skipWhites();
						id = int.Parse(_st.readWord());
						_st.skipWhites();
						objectName = _st.readWord();
						_st.skipWhites();
						objectNumber = int.Parse(_st.readWord());
						_st.skipWhites();
						string className = _st.readWord();
						if (id != i)
						{
							StringWriter _sw = new StringWriter();
							_sw.Write("SCF Total data error in [Components] section. The id number " + i +
									  " was expected, but it was " + id + "." + NEWLINE);
							string _message = _sw.ToString();
							_sw.Close();
							throw new OhError(_message);
						}

                        if (variableAssembly.ElementAssemblyDic.TryGetValue("OhymosNet." + className, out Asm))
				        {
                            Type type = Asm.GetType("OhymosNet." + className, true);
							_elements[id] = OhElement.create(type);
							// As with input ports, the element's init reads any further data of
							// its own from the same stream position.
							_elements[id].init(objectName, objectNumber, _st);
						}
						else
							throw new TypeLoadException("\"" + className + "\" does not exist in OHyMoS.NET.");
					}
				}
				else
				{
					string _message = "SCF Total data error: no [Components] section." + NEWLINE;
					throw new OhError(_message);
				}
				
				//******** [ITERATORS] ********
				_st.skipWhites();
				word = _st.readWord();
				if (word.Equals("[Iterators]"))
				{
					string objectName;
					int objectNumber;
                    System.Reflection.Assembly Asm;

                    // Iterators use the same record layout as components and are also resolved
                    // through ElementAssemblyDic, so any element class can be placed here.
                    for (i = 0; i < _numOfIterators; i++)
					{
						_st.skipWhites();
						id = int.Parse(_st.readWord());
						_st.skipWhites();
						objectName = _st.readWord();
						_st.skipWhites();
						objectNumber = int.Parse(_st.readWord());
						_st.skipWhites();
					    string className = _st.readWord();
						if (id != i)
						{
							StringWriter _sw = new StringWriter();
							_sw.Write("SCF Total data error in [Iterators] section. The id number " + i +
									  " was expected, but it was " + id + "." + NEWLINE);
							string _message = _sw.ToString();
							_sw.Close();
							throw new OhError(_message);
						}

                        if (variableAssembly.ElementAssemblyDic.TryGetValue("OhymosNet." + className, out Asm))
                        {
							Type type = Asm.GetType("OhymosNet." + className, true);
							_iterators[id] = OhElement.create(type);
							_iterators[id].init(objectName, objectNumber, _st);
						}
						else
							throw new TypeLoadException("\"" + className + "\" does not exist in OHyMoS.NET.");
					}
				}
				else
				{
					string message = "SCF Total data error: no [Iterators] section." + NEWLINE;
					throw new OhError(message);
				}

                //******** [OUTPUTPORTS] ********
                _st.skipWhites();
				word = _st.readWord();
				if (word.Equals("[OutputPorts]"))
				{
					string objectName;
					int objectNumber;
                    System.Reflection.Assembly Asm;

                    // Output-port records have the same four tokens as components.
                    for (i = 0; i < _numOfSendPorts; i++)
					{
						_st.skipWhites();
						id = int.Parse(_st.readWord());
						_st.skipWhites();
						objectName = _st.readWord();
						_st.skipWhites();
						objectNumber = int.Parse(_st.readWord());
						_st.skipWhites();
                        string className = _st.readWord();

						if (id != i)
						{
							StringWriter _sw = new StringWriter();
							_sw.Write("SCF Total data error in [SendPorts] section. The id number " + i +
									  " was expected, but it was " + id + "." + NEWLINE);
							string _message = _sw.ToString();
							_sw.Close();
							throw new OhError(_message);
						}

                        if (variableAssembly.PortAssemblyDic.TryGetValue("OhymosNet." + className, out Asm))
                        {
							Type type = Asm.GetType("OhymosNet." + className, true);
							_sendPorts[id] = OhPort.create(type);
							// Unlike the other sections, init here is not passed the stream. An
							// output-port record therefore ends after its class name.
							_sendPorts[id].init(objectName, objectNumber);
						}
						else
							throw new TypeLoadException("\"" + className + "\" does not exist in OHyMoS.NET.");
					}
				}
				else
				{
					string _message = "SCF Total data error: no [SendPorts] section." + NEWLINE;
					throw new OhError(_message);
				}

			}
			catch (FileNotFoundException)
			{
				throw new OhError("Fine not found: " + _scfFile);
			}
			catch (TypeLoadException typeLoadException)
			{
				throw new OhError(typeLoadException.Message);
			}
			catch (OhError ce)
			{
				throw new OhError("SCF Total data error in " + aFileName + NEWLINE + ce.Message);
			}
			catch (Exception e)
			{
				throw new OhError("Error when reading " + _scfFile + NEWLINE + e.StackTrace);
			}
			finally
			{
				// The reader is closed on every path, and any exception from Close is discarded so
				// that it cannot replace the error already being thrown.
				if (_st != null)
				{
					try
					{
						_st.Close();
					}
					catch (Exception)
					{
					}
				}
			}
		}
		
		/// <summary>
		/// This function registers all of the input ports of any element object
		/// in database of OhTotalSystem object.
		/// 
		/// It is automatically called from createModel of OhTotalSystem. The
		/// database _receivePortArray was occupied by input ports.
		/// </summary>
		public override void registerInputPorts()
		{
			
			// Ports are handed to the base class register in id order.
			for (int i = 0; i < _numOfReceivePorts; i++)
			{
				register(_receivePorts[i]);
			}
		}
		
		/// <summary>
		/// This function is equal to registerOutputPorts(). 
		/// </summary>
		public override void registerReceivePorts()
		{
			registerOutputPorts();
		}
		
		/// <summary>
		/// This function registers all of the output ports of any element object
		/// in database of OhTotalSystem object.
		/// 
		/// It is automatically called from createModel of OhTotalSystem. The
		/// database _sendPortArray was occupied by output ports.
		/// </summary>
		public override void registerOutputPorts()
		{
			for (int i = 0; i < _numOfSendPorts; i++)
			{
				register(_sendPorts[i]);
			}
		}
		
		/// <summary>
		/// This function is equal to registerInputPorts().
		/// </summary>
		public override void registerSendPorts()
		{
			registerInputPorts();
		}
		
		/// <summary>
		/// This function registers all of the elements in database of OhTotalSystem
		/// object.
		/// 
		/// It is automatically called from createModel of OhTotalSystem. The
		/// database _registerComponentsArray was occupied by elements.
		/// </summary>
		public override void registerComponents()
		{
			// Elements are registered in id order. Iterators are not included here; they are
			// registered set by set in registerIterators.
			for (int i = 0; i < _numOfElements; i++)
			{
				register(_elements[i]);
			}
		}
		
		/// <summary>
		/// This function registers iterator objects in the database of
		/// OhTotalSystem object, in accordance with order description in the SCF
		/// total data.
		/// 
		/// However, the order of calculation for those iterators is already
		/// clear in the SCF total data. Therefor this function belongs to those
		/// iterators of which the order of calculation described in a SCF total
		/// data are equal but their results are different, such as
		///
		/// (a) -> [Adder]
		///                => [Adder] -> (a)                          (2)
		/// (b) -> [Shift] 
		///
		/// Note that it doesn't matter in the case of 
		///
		/// (a) -> [Adder]
		///                => [Adder] -> (b)                          (1)
		/// (b) -> [Shift] 
		///
		/// because all elements 'Adder' and 'Shift', are iterators and they are
		/// independents with regarding to time axis.
		/// 
		/// In addition,
		/// 
		/// (a) -> [Adder] -> [Adder] -> (b) 
		/// 
		/// doesn't mean to make _iteratorArray[i] of which the size is 2.
		/// 
		/// This function is automatically called from method createModel, which
		/// belongs to the superclass OhTotalSystem and is usually called
		/// from createLoopData() in TotalSystem. This function should be called
		/// after readConstants(). 
		/// </summary>
		public override void registerIterators()
		{
			// With no iterator sets, the file is not reopened, so a [RegisterIterators] section is
			// required only when the header count is positive.
			if (_numberOfIteratorSets <= 0)
				return;

			OhStreamReader _st = null;
			try
			{
				_st = new OhStreamReader(_scfFile, true);
			}
			catch (FileNotFoundException ex)
			{
				OhError.WriteStackTrace(ex, Console.Error);
				throw;
			}
			
			string word;
			bool hasRegSec = false;
			
			// The file is closed when this method ends, however it ends.
			try
			{
			try
			{
				_st.skipWhites();
				// Tokens are read one by one from the start of the file until the header is found
				// or readWord returns null.
				while ((word = _st.readWord()) != null)
				{
					if (word.Equals("[RegisterIterators]"))
					{
						hasRegSec = true;
						break;
					}
				}
			}
			catch (IOException ex)
			{
				OhError.WriteStackTrace(ex, Console.Error);
			}
			
			if (!hasRegSec)
			{
				// A missing section produces an OhError with an empty message.
				throw new OhError("");
			}
			try
			{
				// The section holds one record per set: a count n followed by n iterator indices.
				// For example, "2 0 1" puts _iterators[0] and _iterators[1] into one set.
				for (int i = 0; i < _numberOfIteratorSets; i++)
				{
					_st.skipWhites();
					int numberOfIterator = int.Parse(_st.readWord());
					
					// register _iteratorArray[idx]
					bool isNullArreay = false;
					int idx;
					// The set is stored in the first null slot among the first
					// _numberOfIteratorSets entries of _iteratorArray. If every slot is already
					// filled, for example after a second call, an OhError with this object's
					// printout is thrown.
					for (idx = 0; idx < _numberOfIteratorSets; idx++)
					{
						if (_iteratorArray[idx] == null)
						{
							isNullArreay = true;
							break;
						}
					}
					
					// deal error
					if (!isNullArreay)
					{
						throw new OhError(oPrintString("    "));
					}
					
					// make object array int OhTotalSystem
					for (int node = 0; node < numberOfIterator; node++)
					{
						_st.skipWhites();
						// The index is used as it stands. A value outside _iterators throws
						// IndexOutOfRangeException, which the IOException catch below does not
						// handle.
						int object_number = int.Parse(_st.readWord());
						register(_iterators[object_number]);
					}
					// The one-element array carries a count into makeObjectArray and back out of
					// it. It starts as _numberOfIterators[idx], and whatever value it holds
					// afterwards is written back to that entry.
					int[] rNumberOfObject = new int[]{_numberOfIterators[idx]};
					_iteratorArray[idx] = makeObjectArray(rNumberOfObject);
					_numberOfIterators[idx] = rNumberOfObject[0];
					
					// _objectList is emptied after each set, before the next set's iterators are
					// registered.
					_objectList.Clear();
				}
			}
			catch (IOException ex)
			{
				OhError.WriteStackTrace(ex, Console.Error);
				throw;
			}
			}
			finally
			{
				// The file is closed however the method ends. Unlike the other methods, an
				// exception from Close is not suppressed here.
				_st.Close();
			}
		}
		
		/// <summary>
		/// This function identifies the ports and connects ports. 
		/// </summary>
		public override void connectPorts()
		{
			OhStreamReader _st = null;
			try
			{
				_st = new OhStreamReader(_scfFile, true);

				string word;
				bool hasConnPort = false;
				
				_st.skipWhites();
				// The file is read again from the start, and tokens are skipped until the
				// [ConnectPorts] header.
				while ((word = _st.readWord()) != null)
				{
					if (word.Equals("[ConnectPorts]"))
					{
						hasConnPort = true;
						break;
					}
				}
				if (!hasConnPort)
				{
					throw new OhError("No [ConnectPorts] section.");
				}
				
				string fromElementPortName = null;
				string toElementPortName = null;
				int fromElementNumber = 0;
				int toElementNumber = 0;
				
				// Records are read until a token starting with 'z'. Only the first character of
				// each key is examined, so "r" and "receive" are treated the same. A record starts
				// with 'r' (input port), 'c' (component) or 'i' (iterator). Any other first
				// character throws an empty OhError.
				while (true)
				{
					_st.skipWhites();
					string key = _st.readWord();
					if (key[0] == 'z')
					{
						break;
					}
					else if (key[0] == 'r')
					{
						// to Receive Port
						_st.skipWhites();
						int toPortNumber = int.Parse(_st.readWord());
						// Only the upper bound of the port number is checked against the count
						// read from the header.
						if (toPortNumber >= _numOfReceivePorts)
						{
							StringWriter _sw = new StringWriter();
							_sw.Write(_scfFile + ": Illegal receive port number: r " + toPortNumber);
							string _message = _sw.ToString();
							_sw.Close();
							throw new OhError(_message);
						}
						_st.skipWhites();
						string key2 = _st.readWord();
						// After the input port comes the kind of the other end. For 'c' and 'i',
						// three tokens follow: index, port name and number. For 's', only a port
						// index follows. For example, "r 0 c 1 out 0" connects input port 0 with
						// port "out", number 0, of _elements[1].
						switch (key2[0])
						{
							case 'c':
								// -- (OhPort r to OhElement c) --
							    _st.skipWhites();
								int fromElementPort = int.Parse(_st.readWord());
								_st.skipWhites();
								fromElementPortName = _st.readWord();
								_st.skipWhites();
								fromElementNumber = int.Parse(_st.readWord());
								if (fromElementPort >= _numOfElements)
								{
									StringWriter _sw = new StringWriter();
									_sw.Write(_scfFile + ": Illegal element number: c " + fromElementPort);
									string _message = _sw.ToString();
									_sw.Close();
									throw new OhError(_message);
								}
								connect(_receivePorts[toPortNumber], _elements[fromElementPort], fromElementPortName, fromElementNumber);
								break;
							case 'i':
								// -- (OhPort r to OhIterator i) --
							    _st.skipWhites();
								int fromIteratorNum = int.Parse(_st.readWord());
								_st.skipWhites();
								fromElementPortName = _st.readWord();
								_st.skipWhites();
								fromElementNumber = int.Parse(_st.readWord());
								if (fromIteratorNum >= _numOfIterators)
								{
									StringWriter _sw = new StringWriter();
									_sw.Write(_scfFile + ": Illegal iterator element number: i " + fromIteratorNum);
									string _message = _sw.ToString();
									_sw.Close();
									throw new OhError(_message);
								}
								connect(_receivePorts[toPortNumber], _iterators[fromIteratorNum], fromElementPortName, fromElementNumber);
								break;
							case 's':
								// -- (OhPort r to OhPort s) --
								_st.skipWhites();
								int fromPortNum = int.Parse(_st.readWord());
								if (fromPortNum >= _numOfSendPorts)
								{
									StringWriter _sw = new StringWriter();
									_sw.Write(_scfFile + ": Illegal output port number: s " + fromPortNum);
									string _message = _sw.ToString();
									_sw.Close();
									throw new OhError(_message);
								}
								
								// An input port is connected directly to an output port, with no
								// element in between.
								connect(_receivePorts[toPortNumber], _sendPorts[fromPortNum]);
								break;
							default:
								throw new OhError("");
						}
					}
					else if (key[0] == 'c')
					{
						// from OhElement
						_st.skipWhites();
						int fromElementNum = int.Parse(_st.readWord());
						_st.skipWhites();
						fromElementPortName = _st.readWord();
						_st.skipWhites();
						fromElementNumber = int.Parse(_st.readWord());
						if (fromElementNum >= _numOfElements)
						{
							StringWriter _sw = new StringWriter();
							_sw.Write(_scfFile + ": Illegal element number: c " + fromElementNum);
							string _message = _sw.ToString();
							_sw.Close();
							throw new OhError(_message);
						}

					    _st.skipWhites();
					    string key2 = _st.readWord();
						switch (key2[0])
						{
							case 'c':
								// -- (OhElement c to OhElement c) --
							    _st.skipWhites();
								int toElementNum = int.Parse(_st.readWord());
								_st.skipWhites();
								toElementPortName = _st.readWord();
								_st.skipWhites();
								toElementNumber = int.Parse(_st.readWord());
								if (toElementNum >= _numOfElements)
								{
									StringWriter _sw = new StringWriter();
									_sw.Write(_scfFile + ": Illegal element number: c " + toElementNum);
									string _message = _sw.ToString();
									_sw.Close();
									throw new OhError(_message);
								}
								// This six-argument connect overload links two element ports by
								// name and number. The iterator variants below use it too, because
								// iterators are OhElement objects.
								connect(_elements[fromElementNum], fromElementPortName, fromElementNumber,
									_elements[toElementNum], toElementPortName, toElementNumber);
								break;
							case 'i':
								// -- (OhElement c to OhIterator i) --
							    _st.skipWhites();
							    int toIteratorNum = int.Parse(_st.readWord());
								_st.skipWhites();
								toElementPortName = _st.readWord();
								_st.skipWhites();
								toElementNumber = int.Parse(_st.readWord());
								if (toIteratorNum >= _numOfIterators)
								{
									StringWriter _sw = new StringWriter();
									_sw.Write(_scfFile + ": Illegal iterator element number: i " + toIteratorNum);
									string _message = _sw.ToString();
									_sw.Close();
									throw new OhError(_message);
								}
								connect(_elements[fromElementNum], fromElementPortName, fromElementNumber,
									_iterators[toIteratorNum], toElementPortName, toElementNumber);
								break;
							case 's':
								// -- (OhElement c to OhPort s) --
								_st.skipWhites();
								// This reuses toElementNum declared in the 'c' case, since all
								// sections of a switch share one scope. Here it holds an
								// output-port index, checked against _numOfSendPorts.
								toElementNum = int.Parse(_st.readWord());
								if (toElementNum >= _numOfSendPorts)
								{
									StringWriter _sw = new StringWriter();
									_sw.Write(_scfFile + ": Illegal output port number: s " + toElementNum);
									string _message = _sw.ToString();
									_sw.Close();
									throw new OhError(_message);
								}

								connect(_elements[fromElementNum], fromElementPortName, fromElementNumber,
									_sendPorts[toElementNum]);
								break;
							default:
								throw new OhError("");
						}
					}
					else if (key[0] == 'i')
					{
						// from OhIterator
						_st.skipWhites();
						int fromElementNum = int.Parse(_st.readWord());
						_st.skipWhites();
						fromElementPortName = _st.readWord();
						_st.skipWhites();
						fromElementNumber = int.Parse(_st.readWord());
						if (fromElementNum >= _numOfIterators)
						{
							StringWriter _sw = new StringWriter();
							_sw.Write(_scfFile + ": Illegal iterator element number: i " + fromElementNum);
							string _message = _sw.ToString();
							_sw.Close();
							throw new OhError(_message);
						}

					    _st.skipWhites();
					    string key2 = _st.readWord();
						switch (key2[0])
						{
							case 'c':
								// -- (OhIterator i to OhElement c) --
							    _st.skipWhites();
								int toElementNum = int.Parse(_st.readWord());
								_st.skipWhites();
								toElementPortName = _st.readWord();
								_st.skipWhites();
								toElementNumber = int.Parse(_st.readWord());
								if (toElementNum >= _numOfElements)
								{
									StringWriter _sw = new StringWriter();
									_sw.Write(_scfFile + ": Illegal element number: c " + toElementNum);
									string _message = _sw.ToString();
									_sw.Close();
									throw new OhError(_message);
								}
								connect(_iterators[fromElementNum], fromElementPortName, fromElementNumber,
									_elements[toElementNum], toElementPortName, toElementNumber);
								break;
							case 'i':
								// -- (OhIterator i to OhIterator i) --
							    _st.skipWhites();
								int toIteratorNum = int.Parse(_st.readWord());
								_st.skipWhites();
								toElementPortName = _st.readWord();
								_st.skipWhites();
								toElementNumber = int.Parse(_st.readWord());
								if (toIteratorNum >= _numOfIterators)
								{
									StringWriter _sw = new StringWriter();
									_sw.Write(_scfFile + ": Illegal iterator element number: i " + toIteratorNum);
									string _message = _sw.ToString();
									_sw.Close();
									throw new OhError(_message);
								}
								connect(_iterators[fromElementNum], fromElementPortName, fromElementNumber,
									_iterators[toIteratorNum], toElementPortName, toElementNumber);
								break;
							case 's':
								// -- (OhIterator i to OhPort s) --
								_st.skipWhites();
								toElementNum = int.Parse(_st.readWord());
								if (toElementNum >= _numOfSendPorts)
								{
									StringWriter _sw = new StringWriter();
									_sw.Write(_scfFile + ": Illegal output port number: s " + toElementNum);
									string _message = _sw.ToString();
									_sw.Close();
									throw new OhError(_message);
								}

								connect(_iterators[fromElementNum], fromElementPortName, fromElementNumber,
									_sendPorts[toElementNum]);
								break;
							default:
								throw new OhError("");
						}
						
					}
					else
					{
						throw new OhError("");
					}
				}
			}
			catch (OhError ce)
			{
				// OhErrors pass through unchanged. File and I/O errors are rewrapped with their
				// stack trace text. Other exceptions, such as FormatException from int.Parse,
				// leave this method unwrapped.
				throw ce;
			}
			catch (FileNotFoundException e)
			{
				throw new OhError(e.StackTrace);
			}
			catch (IOException e)
			{
				throw new OhError(e.StackTrace);
			}
			finally
			{
				if (_st != null)
				{
					try
					{
						_st.Close();
					}
					catch (Exception)
					{
					}
				}
			}
		}
		
		/// <summary>
		/// This function identifies the elements and connects ports of those
		/// elements.
		/// </summary>
		public override void connectComponents()
		{
			OhStreamReader _st = null;
			try
			{
				_st = new OhStreamReader(_scfFile, true);
				
				string word;
				bool hasConnComp = false;
				
				_st.skipWhites();
				// The scan for the header starts again from the top of the file, independently of
				// connectPorts.
				while ((word = _st.readWord()) != null)
				{
					if (word.Equals("[ConnectComponents]"))
					{
						hasConnComp = true;
						break;
					}
				}
				if (!hasConnComp)
				{
					throw new OhError("No [ConnectComponents] section.");
				}
				
				// Each record is five tokens: target kind, target index, source kind, source index
				// and port number. A kind starting with 'c' selects _elements, and any other
				// character selects _iterators. For example, "c 2 i 0 1" calls
				// _elements[2].register(_iterators[0], 1). A token starting with 'z' ends the
				// section.
				while (true)
				{
					_st.skipWhites();
					string key = _st.readWord();
					if (key[0] == 'z')
					{
						break;
					}
					_st.skipWhites();
					int toElementNumber = int.Parse(_st.readWord());
					_st.skipWhites();
					string key2 = _st.readWord();
					_st.skipWhites();
					int fromElementNumber = int.Parse(_st.readWord());
					_st.skipWhites();
					int fromPortNumber = int.Parse(_st.readWord());
					// Indices are not checked here. An out-of-range one throws
					// IndexOutOfRangeException, which is not among the caught types.
					OhElement toElement = (key[0] == 'c' ? _elements[toElementNumber] : _iterators[toElementNumber]);
					OhElement fromElement = (key2[0] == 'c' ? _elements[fromElementNumber] : _iterators[fromElementNumber]);
					
					toElement.register(fromElement, fromPortNumber);
				}
			}
			catch (FileNotFoundException ex)
			{
				// The two-argument OhError carries the stack trace text and a short message.
				throw new OhError(ex.StackTrace, "SCF file does not found.");
			}
			catch (IOException ex)
			{
				throw new OhError(ex.StackTrace, "An error occurs.");
			}
			finally
			{
				if (_st != null)
				{
					try
					{
						_st.Close();
					}
					catch (Exception)
					{
					}
				}
			}
		}
		
		/// <summary>
		/// This function sets a state of OhTotalSystem at the start of simulation
		/// from given OhStreamReader. Its function isdifferent from readConstants(),
		/// which belongs to OhSimulation.
		/// 
		/// It will be developed in the future. It is usually used by creatModel y
		/// th OhSimulation object.
		/// </summary>
		public override void setInitialState(OhStreamReader aSr)
		{
			int major;
			long minor;
			double subsecond;
			
			try
			{
				// The stream must hold three tokens: an integer, a long and a double. The third is
				// parsed, which advances the stream past it, but it is not stored.
				aSr.skipWhites();
				major = int.Parse(aSr.readWord());
				minor = long.Parse(aSr.readWord());
				subsecond = double.Parse(aSr.readWord());
			}
			catch (IOException)
			{
				// Read and format failures are both reported as the same OhError, with this
				// object's printout.
				throw new OhError("Error in OhScfTotalSystem.setInitialState().", oPrintString("\t"));
			}
			catch (FormatException)
			{
				throw new OhError("Error in OhScfTotalSystem.setInitialState().", oPrintString("\t"));
			}
			
			// Only a positive first value replaces _currentTime. For example, "0 0 0.0" leaves the
			// current time as it was, while "3 10 0.0" sets a new OhTimePoint(3, 10).
			if (major > 0)
			{
				_currentTime = new OhTimePoint(major, minor);
			}
		}
	}
}
