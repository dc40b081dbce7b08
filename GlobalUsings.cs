// Namespaces that the parts call under other names, joined once for the whole program (see ../shared/CONVENTIONS.md).
