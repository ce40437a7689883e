/*
 * Exposes the standard diagram shapes as static properties, so callers can write Shapes.Rectangle
 * instead of looking a shape up by its string id. Every property forwards to Shape.FromId with a
 * literal id equal to its own name. The private constructor leaves the class as a holder for these
 * static accessors only. No result is cached here, so each read repeats the lookup.
 */
namespace Obvebex.MindFusion.Diagramming {
	/// <summary>
	///	Accesses standard diagram shapes.
	/// </summary>
	public class Shapes
	{
		// Public property definitions to access shape objects

		#region Property definitions
		private Shapes () { }

		/// <summary>
		/// Each property is an expression body evaluated on every read. The string literal, not the
		/// property name, is what the lookup receives, so renaming a property leaves its id
		/// unchanged unless the literal is edited too.
		/// </summary>
		public static Shape Actor => Shape.FromId("Actor");
		public static Shape Alternative => Shape.FromId("Alternative");
		public static Shape Arrow1 => Shape.FromId("Arrow1");
		public static Shape Arrow2 => Shape.FromId("Arrow2");
		public static Shape Arrow3 => Shape.FromId("Arrow3");
		public static Shape Arrow4 => Shape.FromId("Arrow4");
		public static Shape Arrow5 => Shape.FromId("Arrow5");
		public static Shape Arrow6 => Shape.FromId("Arrow6");
		public static Shape Arrow7 => Shape.FromId("Arrow7");
		public static Shape Arrow8 => Shape.FromId("Arrow8");
		public static Shape Arrow9 => Shape.FromId("Arrow9");
		/// <summary>
		/// BeginLoop and EndLoop are separate ids, each resolved on its own.
		/// </summary>
		public static Shape BeginLoop => Shape.FromId("BeginLoop");
		public static Shape Cloud => Shape.FromId("Cloud");
		public static Shape Collate => Shape.FromId("Collate");
		public static Shape ConeDown => Shape.FromId("ConeDown");
		public static Shape ConeUp => Shape.FromId("ConeUp");
		public static Shape ConnectedIssues => Shape.FromId("ConnectedIssues");
		public static Shape CreateRequest => Shape.FromId("CreateRequest");
		public static Shape Cross => Shape.FromId("Cross");
		public static Shape Cube => Shape.FromId("Cube");
		public static Shape Cylinder => Shape.FromId("Cylinder");
		public static Shape Database => Shape.FromId("Database");
		public static Shape DataTransmition => Shape.FromId("DataTransmition");
		/// <summary>
		/// DDelay, DInDelay and DOutDelay are three distinct ids, passed exactly as spelled.
		/// </summary>
		public static Shape DDelay => Shape.FromId("DDelay");
		public static Shape Decision => Shape.FromId("Decision");
		public static Shape Decision2 => Shape.FromId("Decision2");
		public static Shape Delay => Shape.FromId("Delay");
		public static Shape DInDelay => Shape.FromId("DInDelay");
		public static Shape DirectAccessStorage => Shape.FromId("DirectAccessStorage");
		public static Shape DiskStorage => Shape.FromId("DiskStorage");
		public static Shape Display => Shape.FromId("Display");
		public static Shape DividedEvent => Shape.FromId("DividedEvent");
		public static Shape DividedProcess => Shape.FromId("DividedProcess");
		public static Shape Document => Shape.FromId("Document");
		public static Shape DOutDelay => Shape.FromId("DOutDelay");
		public static Shape Ellipse => Shape.FromId("Ellipse");
		public static Shape EndLoop => Shape.FromId("EndLoop");
		public static Shape ExternalOrganization => Shape.FromId("ExternalOrganization");
		public static Shape ExternalProcess => Shape.FromId("ExternalProcess");
		public static Shape File => Shape.FromId("File");
		public static Shape FramedRectangle => Shape.FromId("FramedRectangle");
		public static Shape Gate => Shape.FromId("Gate");
		public static Shape Heart => Shape.FromId("Heart");
		public static Shape Heptagon => Shape.FromId("Heptagon");
		public static Shape Hourglass => Shape.FromId("Hourglass");
		public static Shape Input => Shape.FromId("Input");
		public static Shape InternalStorage => Shape.FromId("InternalStorage");
		public static Shape Interrupt => Shape.FromId("Interrupt");
		public static Shape Interrupt2 => Shape.FromId("Interrupt2");
		public static Shape IsoProcess => Shape.FromId("IsoProcess");
		public static Shape Junction => Shape.FromId("Junction");
		public static Shape Lightning => Shape.FromId("Lightning");
		public static Shape LinedDocument => Shape.FromId("LinedDocument");
		public static Shape ManualOperation => Shape.FromId("ManualOperation");
		public static Shape Merge => Shape.FromId("Merge");
		public static Shape MessageFromUser => Shape.FromId("MessageFromUser");
		public static Shape MessageToUser => Shape.FromId("MessageToUser");
		public static Shape Microform => Shape.FromId("Microform");
		public static Shape MicroformProcessing => Shape.FromId("MicroformProcessing");
		public static Shape MicroformRecording => Shape.FromId("MicroformRecording");
		public static Shape MultiDocument => Shape.FromId("MultiDocument");
		public static Shape MultiProc => Shape.FromId("MultiProc");
		public static Shape Octagon => Shape.FromId("Octagon");
		public static Shape OfflineStorage => Shape.FromId("OfflineStorage");
		public static Shape OffpageConnection => Shape.FromId("OffpageConnection");
		public static Shape OffpageReference => Shape.FromId("OffpageReference");
		public static Shape Or => Shape.FromId("Or");
		public static Shape Pentagon => Shape.FromId("Pentagon");
		public static Shape PrimitiveFromCall => Shape.FromId("PrimitiveFromCall");
		public static Shape PrimitiveToCall => Shape.FromId("PrimitiveToCall");
		public static Shape Procedure => Shape.FromId("Procedure");
		public static Shape Process => Shape.FromId("Process");
		public static Shape Prysm => Shape.FromId("Prysm");
		public static Shape PunchedCard => Shape.FromId("PunchedCard");
		public static Shape PyramidDown => Shape.FromId("PyramidDown");
		public static Shape PyramidUp => Shape.FromId("PyramidUp");
		public static Shape Rectangle => Shape.FromId("Rectangle");
		public static Shape RoundRect => Shape.FromId("RoundRect");
		public static Shape RSave => Shape.FromId("RSave");
		public static Shape Save => Shape.FromId("Save");
		public static Shape Sort => Shape.FromId("Sort");
		public static Shape Sphere => Shape.FromId("Sphere");
		public static Shape Star => Shape.FromId("Star");
		/// <summary>
		/// The star variants are separate ids that differ only in the number in the name. Adding
		/// another variant means adding a property with its matching literal.
		/// </summary>
		public static Shape Star4Pointed => Shape.FromId("Star4Pointed");
		public static Shape Star5Pointed => Shape.FromId("Star5Pointed");
		public static Shape Star6Pointed => Shape.FromId("Star6Pointed");
		public static Shape Star7Pointed => Shape.FromId("Star7Pointed");
		public static Shape Star16Pointed => Shape.FromId("Star16Pointed");
		public static Shape Star24Pointed => Shape.FromId("Star24Pointed");
		public static Shape Star32Pointed => Shape.FromId("Star32Pointed");
		public static Shape Start => Shape.FromId("Start");
		public static Shape Tape => Shape.FromId("Tape");
		public static Shape Terminator => Shape.FromId("Terminator");
		public static Shape TransmittalTape => Shape.FromId("TransmittalTape");
        /// <summary>
        /// The Bpmn-prefixed accessors follow the same pattern: each passes its own name, prefix
        /// included, as the id.
        /// </summary>
        public static Shape BpmnStartMessage => Shape.FromId("BpmnStartMessage");
        public static Shape BpmnIntermediateMessage => Shape.FromId("BpmnIntermediateMessage");
        public static Shape BpmnEndMessage => Shape.FromId("BpmnEndMessage");
        public static Shape BpmnStartTimer => Shape.FromId("BpmnStartTimer");
        public static Shape BpmnIntermediateTimer => Shape.FromId("BpmnIntermediateTimer");
        public static Shape BpmnIntermediateError => Shape.FromId("BpmnIntermediateError");
        public static Shape BpmnEndError => Shape.FromId("BpmnEndError");
        public static Shape BpmnIntermediateCancel => Shape.FromId("BpmnIntermediateCancel");
        public static Shape BpmnEndCancel => Shape.FromId("BpmnEndCancel");
        public static Shape BpmnIntermediateCompensation => Shape.FromId("BpmnIntermediateCompensation");
        public static Shape BpmnEndCompensation => Shape.FromId("BpmnEndCompensation");
        public static Shape BpmnStartRule => Shape.FromId("BpmnStartRule");
        public static Shape BpmnIntermediateRule => Shape.FromId("BpmnIntermediateRule");
        public static Shape BpmnStartLink => Shape.FromId("BpmnStartLink");
        public static Shape BpmnIntermediateLink => Shape.FromId("BpmnIntermediateLink");
        public static Shape BpmnEndLink => Shape.FromId("BpmnEndLink");
        public static Shape BpmnEndTerminate => Shape.FromId("BpmnEndTerminate");
        public static Shape BpmnStartMultiple => Shape.FromId("BpmnStartMultiple");
        public static Shape BpmnIntermediateMultiple => Shape.FromId("BpmnIntermediateMultiple");
        public static Shape BpmnEndMultiple => Shape.FromId("BpmnEndMultiple");
        public static Shape BpmnInclusive => Shape.FromId("BpmnInclusive");
        public static Shape BpmnParallelFork => Shape.FromId("BpmnParallelFork");
        public static Shape BpmnComplex => Shape.FromId("BpmnComplex");
        public static Shape BpmnEventBasedXor => Shape.FromId("BpmnEventBasedXor");
        public static Shape BpmnDataBasedXor => Shape.FromId("BpmnDataBasedXor");
        /// <summary>
        /// The remaining geometric shapes are looked up the same way as all the others.
        /// </summary>
        public static Shape RightTriangle => Shape.FromId("RightTriangle");
        public static Shape Decagon => Shape.FromId("Decagon");
        public static Shape Trapezoid => Shape.FromId("Trapezoid");
        public static Shape Donut => Shape.FromId("Donut");
        public static Shape Plaque => Shape.FromId("Plaque");
		#endregion
	}
}
