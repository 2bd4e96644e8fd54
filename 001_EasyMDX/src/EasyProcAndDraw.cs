/*
 * Bundles the callbacks for one stage of a program: per-step processing and drawing with their
 * inherit flags, plus load, unload, active and leave handlers. Every constructor overload funnels
 * into the full one, filling omitted flags with false and omitted handlers with null.
 */
namespace EasyMDX {
    public partial class EasyProcAndDraw {
        public bool InheritProc { get; private set; }
        public bool InheritDraw { get; private set; }
        public EasyMDXDelegate Proc { get; private set; }
        public EasyMDXDelegate Draw { get; private set; }
        public EasyMDXDelegate Load { get; private set; }
        public EasyMDXDelegate Unload { get; private set; }
        public EasyMDXDelegate Active { get; private set; }
        public EasyMDXDelegate Leave { get; private set; }

        public EasyProcAndDraw(
            bool inheritProc, EasyMDXDelegate proc,
            bool inheritDraw, EasyMDXDelegate draw,
            EasyMDXDelegate load, EasyMDXDelegate unload,
            EasyMDXDelegate active, EasyMDXDelegate leave,
            EasyMDXDelegate init) {
            InheritProc = inheritProc;
            InheritDraw = inheritDraw;
            Proc = proc;
            Draw = draw;
            Load = load;
            Unload = unload;
            Active = active;
            Leave = leave;
            // init runs before the constructor returns and is not stored; a null init is skipped.
            // The other delegates are stored as given, null included.
            if(init != null) { init(); }
        }

        /// <summary>
        /// A single inherit flag sets both InheritProc and InheritDraw.
        /// </summary>
        public EasyProcAndDraw(
            bool inherit, EasyMDXDelegate proc, EasyMDXDelegate draw,
            EasyMDXDelegate load, EasyMDXDelegate unload,
            EasyMDXDelegate active, EasyMDXDelegate leave,
            EasyMDXDelegate init)
            : this(inherit, proc, inherit, draw, load, unload, active, leave, init) { }

        public EasyProcAndDraw(
            EasyMDXDelegate proc, EasyMDXDelegate draw,
            EasyMDXDelegate load, EasyMDXDelegate unload,
            EasyMDXDelegate active, EasyMDXDelegate leave,
            EasyMDXDelegate init)
            : this(false, proc, false, draw, load, unload, active, leave, init) { }

        /// <summary>
        /// Omitting active and leave leaves them null.
        /// </summary>
        public EasyProcAndDraw(
            bool inheritProc, EasyMDXDelegate proc,
            bool inheritDraw, EasyMDXDelegate draw,
            EasyMDXDelegate load, EasyMDXDelegate unload,
            EasyMDXDelegate init)
            : this(inheritProc, proc, inheritDraw, draw, load, unload, null, null, init) { }

        public EasyProcAndDraw(
            bool inherit, EasyMDXDelegate proc, EasyMDXDelegate draw,
            EasyMDXDelegate load, EasyMDXDelegate unload,
            EasyMDXDelegate init)
            : this(inherit, proc, draw, load, unload, null, null, init) { }

        public EasyProcAndDraw(
            EasyMDXDelegate proc, EasyMDXDelegate draw,
            EasyMDXDelegate load, EasyMDXDelegate unload,
            EasyMDXDelegate init)
            : this(proc, draw, load, unload, null, null, init) { }
        
        public EasyProcAndDraw(
            bool inheritProc, EasyMDXDelegate proc,
            bool inheritDraw, EasyMDXDelegate draw)
            : this(inheritProc, proc, inheritDraw, draw, null, null, null) { }

        public EasyProcAndDraw(
            bool inherit, EasyMDXDelegate proc, EasyMDXDelegate draw)
            : this(inherit, proc, inherit, draw, null, null, null) { }

        /// <summary>
        /// Simplest form: both flags are false and every handler besides proc and draw is null,
        /// reached through the seven-argument overload.
        /// </summary>
        public EasyProcAndDraw(
            EasyMDXDelegate proc, EasyMDXDelegate draw)
            : this(proc, draw, null, null, null) { }
    }
}
