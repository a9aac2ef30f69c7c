// Names the first commit uses for classes that exist under another name.
// One section per area; each area adds its lines inside its own section.

// A: text helpers
// end A

// B: constants, keywords, options, state
// end B

// C: notes and messages
// end C

// D: type and symbol model
// end D

// E1: passes
// end E1

// E2: line converter
// end E2

// E3: readable converters
// end E3

// F: application shell
// end F
